namespace Hart.Universal.Commands
{
    using Tables;

    /// <summary>
    /// Read device output information
    /// </summary>
    public class Command15 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command15"/> class.
        /// </summary>
        /// <param name="device">Device to get its output information.</param>
        public Command15(Device device)
            : base(15, device, "Read Device Output Information")
        {
        }

        /// <summary>
        /// Gets the alarm selection code.
        /// </summary>
        public AlarmSelectionCodes AlarmSelectionCode { get; private set; }

        /// <summary>
        /// Gets the transfer function code.
        /// </summary>
        public TransferFunctionCodes TransferFunctionCode { get; private set; }

        /// <summary>
        /// Gets the upper and lower range values unit code.
        /// </summary>
        public UnitCodes UpperAndLowerRangeValuesUnits { get; private set; }

        /// <summary>
        /// Gets the upper range value.
        /// </summary>
        public float UpperRangeValue { get; private set; }

        /// <summary>
        /// Gets the lower range value.
        /// </summary>
        public float LowerRangeValue { get; private set; }

        /// <summary>
        /// Gets the damping value in seconds.
        /// </summary>
        public float Damping { get; private set; }

        /// <summary>
        /// Gets the writen protect code.
        /// </summary>
        public WriteProtectCodes WriteProtecCode { get; private set; }

        /// <summary>
        /// Gets the private label distributor code which is not used anymore.
        /// </summary>
        public byte PrivateLabelDistributorCode => NotUsed;

        /// <summary>
        /// Gets not used data.
        /// </summary>
        public byte NotUsed { get; private set; }

        /// <summary>
        /// Gets the analog channel flags.
        /// </summary>
        public AnalogChannelFlags AnalogChannel { get; private set; }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Bytes 0 to 16 are required. Byte 17, the analog channel flags, is optional and read
            // only when present.
            if (data.Length < 17)
            {
                return false;
            }

            // The layout is alarm code, transfer function, unit, then upper range, lower range and
            // damping as floats at offsets 3, 7 and 11, followed by the write-protect code and the
            // unused byte.
            this.AlarmSelectionCode = (AlarmSelectionCodes)data[0];
            this.TransferFunctionCode = (TransferFunctionCodes)data[1];
            this.UpperAndLowerRangeValuesUnits = (UnitCodes)data[2];
            this.UpperRangeValue = GetFloatValue(data, 3);
            this.LowerRangeValue = GetFloatValue(data, 7);
            this.Damping = GetFloatValue(data, 11);
            this.WriteProtecCode = (WriteProtectCodes)data[15];
            // PrivateLabelDistributorCode returns this same byte.
            this.NotUsed = data[16];            
            // In a 17-byte reply AnalogChannel is left unchanged, so it keeps its default or a
            // value from an earlier reply.
            if (data.Length >= 18)
            {
                this.AnalogChannel = (AnalogChannelFlags)data[17];
            }

            return true;
        }
    }
}
