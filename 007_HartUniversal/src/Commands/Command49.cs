namespace Hart.Universal.Commands
{
    /// <summary>
    /// Write sensor serial number.
    /// </summary>
    public class Command49 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command49"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="sensorSerialNumber">Sensor serial number value.</param>
        public Command49(Device device, uint sensorSerialNumber)
            : base(49, device, "Write Primary Variable Transducer Serial Number")
        {
            // This holds the requested number until a reply arrives, and then the number the
            // device echoes back.
            this.SensorSerialNumber = sensorSerialNumber;
        }

        /// <summary>
        /// Gets PV sensor serial number.
        /// </summary>
        public uint SensorSerialNumber { get; set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            // Only the low 24 bits of the number are sent.
            var result = new byte[3];
            Set24BitUInt(SensorSerialNumber, result, 0);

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

            // This overwrites the requested number, so GetData called after this sends the echoed
            // value.
            this.SensorSerialNumber = Get24BitUInt(data, 0);
            return true;
        }
    }
}
