namespace Hart.Universal.Commands
{
    using DataTypes;
    using Statuses;

    /// <summary>
    /// Read additional device status.
    /// </summary>
    public class Command48 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command48"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        public Command48(Device device) : base(48, device, "Read additional transmitter status")
        {
        }

        /// <summary>
        /// Gets the transmitter specific status bytes.
        /// </summary>
        public byte[] TransmitterSpecificStatus { get; } = new byte[17];

        /// <summary>
        /// Gets analog output saturated.
        /// </summary>
        public _24BitUInt AnalogOutputSaturated { get; internal set; }
        /// <summary>
        /// Gets analog output fixed.
        /// </summary>
        public _24BitUInt AnalogOutputFixed { get; internal set; }
        /// <summary>
        /// Gets or sets extended device status.
        /// </summary>
        public byte ExtendedDeviceStatus { get; set; }
        /// <summary>
        /// Gets device operating mode.
        /// </summary>
        public OperatingModeCodes OperatingMode { get; internal set; }

        public StandardizedStatus0 StandardizedStatus0 { get; private set; }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Bytes 0 to 5 are copied into the first six status slots.
            if (data.Length >= 6)
            {
                System.Array.Copy(data, 0, this.TransmitterSpecificStatus, 0, 6);
            }
            // A reply shorter than 9 bytes returns false, but a reply of 6 to 8 bytes has already
            // had its first six bytes copied.
            if (data.Length >= 9)
            {
                this.ExtendedDeviceStatus = data[6];
                this.OperatingMode = (OperatingModeCodes)data[7];
                this.StandardizedStatus0 = (StandardizedStatus0)data[8];
            }
            else
            {
                return false;
            }

            // The two 24-bit values are read at 10 and 13 only when the reply holds both, 16 bytes.
            if (data.Length >= 16)
            {
                this.AnalogOutputSaturated = new _24BitUInt(data, 10);
                this.AnalogOutputFixed = new _24BitUInt(data, 13);
            }
            // Bytes 14 onward fill status slots 6 to 16, at most 11 bytes. For example, a 25-byte
            // reply copies bytes 14 to 24.
            int len = data.Length - 14;
            if (len > 0)
            {
                len = len > 11 ? 11 : len;
                System.Array.Copy(data, 14, this.TransmitterSpecificStatus, 6, len);
            }
            return true;
        }

        /// <summary>
        /// Code 8 is the only response code specific to this command.
        /// </summary>
        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 8:
                    return "Update in progress";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
