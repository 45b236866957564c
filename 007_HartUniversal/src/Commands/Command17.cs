namespace Hart.Universal.Commands
{
    using DataTypes;

    /// <summary>
    /// Write message
    /// </summary>
    public class Command17 : HartCommand
    {
        /// <summary>
        /// Packed to a size of 24 and used as the entire request payload.
        /// </summary>
        private readonly PackedAscii _newMessage;

        private string _message = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command17"/> class. 
        /// </summary>
        /// <param name="device">Device to get its message.</param>
        /// <param name="newMessage">New message.</param>
        public Command17(Device device, string newMessage)
            : base(17, device, "Write message")
        {
            // The message is packed once here, so GetData always sends the same bytes for this
            // instance.
            _newMessage = new PackedAscii(newMessage, 24);
        }

        /// <summary>
        /// Gets the device message;
        /// </summary>
        public string Message => _message;

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            return _newMessage.Buffer;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // The device echoes the message back; a reply shorter than 24 bytes is rejected and
            // Message keeps its previous value.
            if (data.Length < 24)
            {
                return false;
            }

            // The whole reply is unpacked, so bytes past 24 are included in the message.
            _message = new PackedAscii(data, 0, data.Length).ToString();

            return true;
        }
    }
}
