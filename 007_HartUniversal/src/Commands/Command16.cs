namespace Hart.Universal.Commands
{
    /// <summary>
    /// Read final assembly number.
    /// </summary>
    public class Command16 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command16"/> class.
        /// </summary>
        /// <param name="device">Device to get its final assembly number.</param>
        public Command16(Device device)
            : base(16, device, "Read Final Assembly Number")
        {
        }

        /// <summary>
        /// Gets a unique reference typically designating model number, version, serial number, or finishing number.
        /// </summary>
        public uint FinalAssemblyNumber { get; private set; }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Only the first three bytes are read, as a 24-bit unsigned number; any extra bytes
            // are ignored.
            if (data.Length < 3)
            {
                return false;
            }

            this.FinalAssemblyNumber = Get24BitUInt(data, 0);
            return true;
        }
    }
}
