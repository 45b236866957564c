namespace Hart.Universal.Commands
{
    using Tables;

    /// <summary>
    /// Trim DAC gain value
    /// </summary>
    public class Command46 : HartCommand
    {
        private readonly float _trimDacGain;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command46"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="trimDacGain">Trim DAC Gain value.</param>
        public Command46(Device device, float trimDacGain) : base(46, device, "Trim DAC gain")
        {
            _trimDacGain = trimDacGain;
        }

        /// <summary>
        /// Gets a factor which, when applied to the currently digital output value of the Device Variable assigned to the primary variable, returns the percent of span.
        /// </summary>
        public float TrimDacGain { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            // The gain is sent as a single 4-byte float.
            var result = new byte[4];
            SetFloatValue(this._trimDacGain, result, 0);
            return result;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            if (data.Length >= 4)
            {
                // This stores the value the device returns, not the value sent.
                TrimDacGain = GetFloatValue(data, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// These are the same response codes as command 45.
        /// </summary>
        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 8:
                    return "Undefined";
                case 9:
                    return "Not in proper current mode";
                case 11:
                    return "In multidrop mode";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
