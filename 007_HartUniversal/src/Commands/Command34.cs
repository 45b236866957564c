namespace Hart.Universal.Commands
{
    /// <summary>
    /// Write Damping Value
    /// </summary>
    public class Command34 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command34"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="dampingValue">Damping value.</param>
        public Command34(Device device, float dampingValue)
            : base(34, device, "Write damping value")
        {
            // This holds the requested value until a reply arrives, and then the value the device
            // echoes back.
            this.DampingValue = dampingValue;
        }

        /// <summary>
        /// Response damping value to change by a step response to 90% output in new range.
        /// </summary>
        public float DampingValue { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            var result = new byte[4];
            SetFloatValue(this.DampingValue, result, 0);
            return result;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 4)
            {
                return false;
            }

            // This overwrites the requested value, so GetData called after this sends the device's
            // echoed value.
            this.DampingValue = GetFloatValue(data, 0);
            return true;
        }
    }
}
