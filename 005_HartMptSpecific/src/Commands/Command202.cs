/*
 * Sends a calibration set point with its unit code and parses the pair echoed in the reply. The
 * protected constructor lets commands 203 and 220 to 223 reuse the same five-byte layout and
 * status texts under other numbers.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command202 : HartCommand
    {
        private readonly float _setPoint;
        private readonly Universal.Tables.UnitCodes _unit;

        public Command202(Device device, float setPoint, Universal.Tables.UnitCodes unit)
            : this(202, device, setPoint, unit, "Input zero calibration")
        { }

        protected Command202(byte cmdNo, Device device, float setPoint, Universal.Tables.UnitCodes unit, string description)
            : base(cmdNo, device, description)
        {
            _setPoint = setPoint;
            _unit = unit;
        }

        public float SetPoint { get; private set; }
        public Universal.Tables.UnitCodes Unit { get; private set; }

        public override byte[] GetData()
        {
            // Byte 0 is the unit code and bytes 1 to 4 hold the float, written by the base class
            // helper.
            var data = new byte[5];
            data[0] = (byte)_unit;
            SetFloatValue(_setPoint, data, 1);
            return data;
        }

        public override bool SetData(byte[] data)
        {
            // Fewer than five bytes returns false without touching Unit or SetPoint.
            if (data.Length < 5)
            {
                return false;
            }
            Unit = (Universal.Tables.UnitCodes)data[0];
            SetPoint = GetFloatValue(data, 1);
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            // Codes 9 to 11 get calibration texts; all other codes fall back to the base class.
            switch (status)
            {
                case 9:
                    return "PV is not valid. Calibration can not be performed";
                case 10:
                    return "Zero and Gain values are the same. Calibration can not be performed";
                case 11:
                    return "Bad configuration";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
