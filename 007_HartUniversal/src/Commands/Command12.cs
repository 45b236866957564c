namespace Hart.Universal.Commands
{
    using DataTypes;

    /// <summary>
    /// Read message
    /// </summary>
    public class Command12 : HartCommand
    {
        private string _deviceMessage = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command12"/> class. 
        /// </summary>
        /// <param name="device">Device to get its message.</param>
        public Command12(Device device)
            : base(12, device, "Read message")
        {
        }

        /// <summary>
        /// Gets the device message;
        /// </summary>
        public string Message => _deviceMessage;

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // A reply of 24 bytes or more is accepted, and every byte is decoded, not just the
            // first 24.
            if (data.Length < 24)
            {
                return false;
            }

            // The whole reply is unpacked, so any bytes past 24 become part of the message text.
            _deviceMessage = new PackedAscii(data, 0, data.Length).ToString();

            return true;
        }
    }
}
