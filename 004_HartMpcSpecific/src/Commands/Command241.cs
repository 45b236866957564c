using Hart.Universal;
using System;
using System.Text;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Represents HART command #241
    /// </summary>
    public class Command241 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command241"/> class.
        /// </summary>
        /// <param name="device">Object for device instance</param>
        public Command241(Device device) : base(241, device, "Read long tag")
        {
        }

        /// <summary>
        /// Gets the long tag
        /// </summary>
        /// <value>
        /// The long tag which consists of maximum of 24 characters.
        /// </value>
        public String LongTag { get; private set; }

        /// <summary>
        /// Parse data from the response and sets all the values to fields accordingly
        /// </summary>
        /// <param name="data">Data to parse</param>
        public override Boolean SetData(Byte[] data)
        {
            // A reply under 24 bytes returns false, and LongTag stays unchanged.
            if (data.Length < 24)
            {
                return false;
            }
            // Only the first 24 bytes are decoded. Anything after them is ignored.
            var buff = new UTF8Encoding().GetString(data, 0, 24);
            LongTag = TrimRubbish(buff);
            return true;
        }

        private static String TrimRubbish(String text)
        {
            // Text after the first NUL is discarded, then trailing spaces are removed. An all-NUL
            // field gives an empty string.
            var buff = text.Split(new Char[] {(Char) 0});
            return buff[0].TrimEnd();
        }
    }
}
