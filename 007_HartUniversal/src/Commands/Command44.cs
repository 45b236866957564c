namespace Hart.Universal.Commands
{
    using Hart.Universal.Tables;

    /// <summary>
    /// Write primary variable units
    /// </summary>
    public class Command44 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command44"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="pvUnit">New primary variable unit.</param>
        public Command44(Device device, UnitCodes pvUnit)
            : base(44, device, "Write PV units")
        {
            // This holds the requested unit until a reply arrives, and then the unit the device
            // echoes back.
            this.PvUnit = pvUnit;
        }

        /// <summary>
        /// Gets primary variable unit.
        /// </summary>
        public UnitCodes PvUnit { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            // The unit code is sent as a single byte.
            return new[] { (byte)this.PvUnit };
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // A reply of one byte or more is accepted; only the first byte is read.
            if (data.Length >= 1)
            {
                this.PvUnit = (UnitCodes)data[0];
                return true;
            }
            return false;
        }
    }
}
