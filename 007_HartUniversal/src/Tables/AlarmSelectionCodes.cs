/*
 * Byte codes in which None, Unknown and Special follow NotUsed as 0xFB, 0xFC and 0xFD.
 */
namespace Hart.Universal.Tables
{
    public enum AlarmSelectionCodes : byte
    {
        High = 0x00,
        Low = 0x01,
        HoldLastOutputValue = 239,
        NotUsed = 0xfa,
        None,
        Unknown,
        Special
    }
}
