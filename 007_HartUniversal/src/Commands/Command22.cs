namespace Hart.Universal.Commands
{
    using System;
    using System.Text;

    /// <summary>
    /// Write Long Tag
    /// </summary>
    public class Command22 : HartCommand
    {
        private const int DataSize = 32;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command22"/> class. 
        /// </summary>
        /// <param name="device">Device to write its Long Tag.</param>
        /// <param name="longTag">Long tag to write.</param>
        public Command22(Device device, string longTag)
            : base(22, device, "Write Long Tag")
        {
            // This stays the requested value; LongTag holds what the device reports back.
            this.RequestedLongTag = longTag;
        }

        public string RequestedLongTag { get; }

        /// <summary>
        /// Gets the reported Tag.
        /// </summary>
        public string LongTag { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            var result = new byte[DataSize];
            var encoding = new UTF8Encoding();
            // The tag is cut to 32 bytes here, at a character boundary.
            // Shorter tags are padded with zeros.
            encoding.GetEncoder().Convert(RequestedLongTag.ToCharArray(), 0, RequestedLongTag.Length, result, 0, DataSize, true, out _, out _, out _);

            return result;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 32)
            {
                return false;
            }

            var encoding = new UTF8Encoding();
            var rawTag = encoding.GetString(data, 0, DataSize);
            // The device's echo is cut at the first NUL character and trailing spaces are trimmed.
            this.LongTag = TrimRubbish(rawTag);

            return true;
        }

        private static string TrimRubbish(string text)
        {
            return text.Split(Convert.ToChar(0)) [0].TrimEnd();
        }
    }
}
