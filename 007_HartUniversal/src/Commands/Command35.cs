namespace Hart.Universal.Commands
{
    using Hart.Universal.Tables;

    /// <summary>
    /// Write range values
    /// </summary>
    public class Command35 : HartCommand
    {
        private float _upperRangeValue;

        private float _lowerRangeValue;

        private UnitCodes _unit;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command35"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="unit">Unit.</param>
        /// <param name="upperRangeValue">Upper range value.</param>
        /// <param name="lowerRangeValue">Lower range value.</param>
        public Command35(Device device, UnitCodes unit, float upperRangeValue, float lowerRangeValue)
            : base(35, device, "Write range values")
        {
            // The requested values stay in private fields; the public properties hold only what
            // the device echoes back.
            this._unit = unit;
            this._upperRangeValue = upperRangeValue;
            this._lowerRangeValue = lowerRangeValue;
        }

        /// <summary>
        /// Gets unit.
        /// </summary>
        public UnitCodes Unit { get; private set; }

        /// <summary>
        /// Gets the upper range value.
        /// </summary>
        public float UpperRangeValue { get; private set; }

        /// <summary>
        /// Gets the lower range value.
        /// </summary>
        public float LowerRangeValue { get; private set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            // The request is 9 bytes: the unit at 0, the upper range float at 1 and the lower
            // range float at 5. The reply is parsed with the same layout.
            var result = new byte[9];
            result[0] = (byte)this._unit;
            SetFloatValue(this._upperRangeValue, result, 1);
            SetFloatValue(this._lowerRangeValue, result, 5);
            return result;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 9)
            {
                return false;
            }

            this.Unit = (UnitCodes)data[0];
            this.UpperRangeValue = GetFloatValue(data, 1);
            this.LowerRangeValue = GetFloatValue(data, 5);
            return true;
        }

        /// <summary>
        /// These are the response codes specific to command 35; any other code falls through to the
        /// common descriptions.
        /// </summary>
        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 8:
                    return "Set To Nearest Possible Value (Upper or Lower Range Pushed)";
                case 9:
                    return "Lower Range Value Too High";
                case 10:
                    return "Lower Range Value Too Low";
                case 11:
                    return "Upper Range Value Too High";
                case 12:
                    return "Upper Range Value Too Low";
                case 13:
                    return "Upper and Lower Range Values Out Of Limits";
                case 14:
                    return "Span Too Small (Device Accuracy May Be Impaired)";
                case 16:
                    return "Access Restricted";
                case 18:
                    return "Invalid Units Code";
                case 29:
                    return "Invalid Span";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
