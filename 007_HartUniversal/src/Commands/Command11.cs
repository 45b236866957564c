namespace Hart.Universal.Commands
{
    using DataTypes;

    /// <summary>
    /// Read unique identifier associated with Tag
    /// </summary>
    public class Command11 : Command0
    {
        /// <summary>
        /// Built once in the constructor with a size of 6, so the request payload is always the
        /// packed form of the tag at that size.
        /// </summary>
        private readonly PackedAscii _tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command11"/> class. 
        /// </summary>
        /// <param name="device">Device to get its unique identifier by provided tag.</param>
        /// <param name="tag">Device Tag to search for.</param>
        public Command11(Device device, string tag)
            : base(11, device, "Read unique identifier associated with TAG")
        {
            // The reply is decoded by Command0.SetData, so a matching device fills in the same
            // shared Device fields as command 0.
            _tag = new PackedAscii(tag, 6);
        }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            return _tag.Buffer;
        }
    }
}
