using System;
namespace Hart.Universal.Commands
{
    using System.Text;

    /// <summary>
    /// Read Long Tag
    /// </summary>
    public class Command20 : HartCommand
    {
        private const int DataSize = 32;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command20"/> class. 
        /// </summary>
        /// <param name="device">Device to get its Long Tag.</param>
        public Command20(Device device)
            : base(20, device, "Read Long Tag")
        {
        }

        /// <summary>
        /// Gets the Long tag.
        /// </summary>
        public string LongTag { get; private set; }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Exactly 32 bytes are decoded; anything after them is ignored.
            if (data.Length < DataSize)
            {
                return false;
            }

            var encoding = new UTF8Encoding();
            // The tag is read as UTF-8 text.
            var rawTag = encoding.GetString(data, 0, DataSize);
            this.LongTag = TrimRubbish(rawTag);

            return true;
        }

        private static string TrimRubbish(string text)
        {
            // The text is cut at the first NUL character and trailing spaces are trimmed. For
            // example, "TAG  \0\0" gives "TAG".
            return text.Split(Convert.ToChar(0)) [0].TrimEnd();
        }
    }
}
