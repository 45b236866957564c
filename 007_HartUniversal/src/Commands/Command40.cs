namespace Hart.Universal.Commands
{
    /// <summary>
    /// Enter/exit fixed current mode.
    /// </summary>
    public class Command40 : HartCommand
    {
        private readonly float _fixedCurrent;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command40"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="fixedCurrent">Fixed current to set.</param>
        public Command40(Device device, float fixedCurrent)
            : base(40, device, "Enter/exit fixed current mode")
        {
            // The requested current is kept apart from Current, which holds the value the device
            // actually reports.
            _fixedCurrent = fixedCurrent;
        }

        /// <summary>
        /// Gets the actual value of the current on the output terminals of the Field Device.
        /// </summary>
        public float Current { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            var result = new byte[4];
            SetFloatValue(_fixedCurrent, result, 0);
            return result;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Only the first four bytes are read, as the current on the output terminals.
            if (data.Length >= 4)
            {
                Current = GetFloatValue(data, 0);
                return true;
            }
            return false;
        }
    }
}
