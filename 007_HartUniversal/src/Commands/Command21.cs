namespace Hart.Universal.Commands
{
    using System.Text;

    /// <summary>
    /// Read unique identifier associated with Long Tag
    /// </summary>
    public class Command21 : Command0
    {
        private const int DataSize = 32;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command21"/> class. 
        /// </summary>
        /// <param name="device">Device to get its unique identifier by provided tag.</param>
        /// <param name="longTag">Device Long Tag to search for.</param>
        public Command21(Device device, string longTag)
            : base(21, device, "Read unique identifier associated with Long Tag")
        {
            // The tag is cut until its encoded form fits the 32-byte buffer.
            if (longTag.Length > DataSize)
            {
                longTag = longTag.Substring(0, DataSize);
            }

            while (Encoding.UTF8.GetByteCount(longTag) > DataSize)
            {
                longTag = longTag.Substring(0, longTag.Length - 1);
            }

            this.LongTag = longTag;
        }

        public string LongTag { get; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            var result = new byte[DataSize];
            var encoding = new UTF8Encoding();
            // Shorter tags leave the rest of the buffer as zeros.
            encoding.GetBytes(this.LongTag, 0, this.LongTag.Length, result, 0);

            return result;
        }
    }
}
