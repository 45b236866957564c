using Hart.Universal;
using System;
using System.Text;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// HART command #240
    /// </summary>
    public class Command240 : HartCommand
    {
        /// <summary>
        /// The long tag field is fixed at 24 bytes, both in the request and in the reply.
        /// </summary>
        private const Int32 DataLength = 24;

        // command fields
        //--------------- 
        private readonly String _longTag;

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="Command240"/> class.
        /// </summary>
        /// <param name="device">Object for device instance</param>
        /// <param name="longTag">New long tag</param>
        public Command240(Device device, String longTag) : base(240, device, "Write long tag")
        {
            // The tag is padded or cut to exactly 24 characters before GetData encodes it.
            _longTag = SetStringLength(longTag, DataLength);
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
            if (data.Length < DataLength)
            {
                return false;
            }

            // All 24 bytes are decoded first. TrimRubbish then cuts at the first NUL and strips
            // trailing spaces.
            var longTag = new UTF8Encoding().GetString(data, 0, DataLength);
            LongTag = TrimRubbish(longTag);
            return true;
        }

        public override Byte[] GetData()
        {
            var data = new Byte[DataLength];
            // Trailing characters are dropped until the UTF-8 output fits in 24 bytes; the rest
            // is padded with spaces.
            var encoding = new UTF8Encoding();
            var tag = _longTag;
            while (encoding.GetByteCount(tag) > DataLength)
            {
                tag = tag.Substring(0, tag.Length - 1);
            }
            var count = encoding.GetBytes(tag, 0, tag.Length, data, 0);
            for (var i = count; i < DataLength; i++)
            {
                data[i] = (Byte) ' ';
            }
            return data;
        }

        private static String TrimRubbish(String text)
        {
            // Split on NUL keeps only the text before the first NUL character. For example,
            // "TAG\0xx" gives "TAG".
            var buff = text.Split(new Char[] {(Char) 0});
            return buff[0].TrimEnd();
        }

        /// <summary>
        /// Pads with spaces or truncates. For example, a 30-character input keeps its first 24
        /// characters, and "PT1" gets 21 trailing spaces.
        /// </summary>
        private static String SetStringLength(String text, Int32 length)
        {
            if (text.Length > length)
            {
                return text.Substring(0, length);
            }
            if (text.Length < length)
            {
                return text + new String(' ', length - text.Length);
            }
            return text;
        }
    }
}
