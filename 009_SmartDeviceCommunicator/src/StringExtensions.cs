/*
 * Turns comma decimal separators into dots, so "3,14" becomes "3.14" for invariant-culture
 * parsing. All other characters stay as they are, and a null string throws NullReferenceException.
 */
namespace SmartDeviceCommunicator
{
    public static class StringExtensions
    {
        ///<summary>
        /// Replaces ',' with '.'
        ///</summary>
        public static string ToInvariant(this string text)
        {
            return text.Replace(',', '.');
        }
    }
}
