namespace Hart.Universal.Commands
{
    using Tables;

    /// <summary>
    /// Read primary variable sensor information
    /// </summary>
    public class Command14 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command14"/> class.
        /// </summary>
        /// <param name="device">Device to get its PV sensor information.</param>
        public Command14(Device device)
            : base(14, device, "Read PV Sensor Information")
        {
        }

        /// <summary>
        /// Gets sensor serial number.
        /// </summary>
        public uint SensorSerialNumber { get; private set; }

        /// <summary>
        /// Gets the sensor limits and minimum span unit code.
        /// </summary>
        public UnitCodes Units { get; private set; }

        /// <summary>
        /// Gets the upper sensor limit.
        /// </summary>
        public float UpperSensorLimit { get; private set; }

        /// <summary>
        /// Gets the lower sensor limit.
        /// </summary>
        public float LowerSensorLimit { get; private set; }

        /// <summary>
        /// Gets the minimum span.
        /// </summary>
        public float MinimumSpan { get; private set; }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // The layout is a 3-byte serial number, one unit code, then three 4-byte floats, 16
            // bytes in all.
            if (data.Length < 16)
            {
                return false;
            }

            this.SensorSerialNumber = Get24BitUInt(data, 0);
            this.Units = (UnitCodes)data[3];
            this.UpperSensorLimit = GetFloatValue(data, 4);
            this.LowerSensorLimit = GetFloatValue(data, 8);
            this.MinimumSpan = GetFloatValue(data, 12);

            return true;
        }
    }
}
