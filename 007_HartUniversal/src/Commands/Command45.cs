namespace Hart.Universal.Commands
{
    /// <summary>
    /// Trim DAC zero value
    /// </summary>
    public class Command45 : HartCommand
    {
        private readonly float _trimDacZero;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command45"/> class.
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="trimDacZero">Trim DAC Zero value.</param>
        public Command45(Device device, float trimDacZero)
            : base(45, device, "Trim DAC Zero")
        {
            // The requested value is sent; TrimDacZero holds the value the device reports.
            this._trimDacZero = trimDacZero;
        }

        /// <summary>
        /// Gets the trim value below which fine adjustments are no longer possible as a result of errors caused by calculations made by the Field Device.
        /// </summary>
        public float TrimDacZero { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            var result = new byte[4];
            SetFloatValue(this._trimDacZero, result, 0);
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
                TrimDacZero = GetFloatValue(data, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Commands 45 and 46 share these response codes.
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
