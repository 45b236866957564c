namespace Hart.Universal.Commands
{
    /// <summary>
    ///  Write Final Assembly Number
    /// </summary>
    public class Command19 : HartCommand
    {
        private readonly uint _newFinalAssemblyNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command19"/> class.
        /// </summary>
        /// <param name="device">Device to write its sensor final assembly number.</param>
        /// <param name="newFinalAssemblyNumber">New sensor final assembly number.</param>
        public Command19(Device device, uint newFinalAssemblyNumber)
            : base(19, device, "Write Final Assembly Number")
        {
            this._newFinalAssemblyNumber = newFinalAssemblyNumber;
        }

        /// <summary>
        /// Gets final assembly number.
        /// </summary>
        public uint FinalAssemblyNumber { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            // Only the low 24 bits of the value fit in three bytes.
            var result = new byte[3];
            Set24BitUInt(this._newFinalAssemblyNumber, result, 0);
            return result;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 3)
            {
                return false;
            }

            // This property holds the value the device echoes back, which may differ from the one
            // requested.
            FinalAssemblyNumber = Get24BitUInt(data, 0);
            return true;
        }
    }
}
