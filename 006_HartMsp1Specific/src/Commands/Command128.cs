/*
 * Command 128 writes the user limits for one device variable. The constructor fixes the values,
 * GetData packs them into a 15-byte request, and SetData reads a reply of the same layout into the
 * public properties. The private fields hold what is sent and the properties hold what is read
 * back, so the two sets are kept apart.
 */
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.Msp1Specific.Commands
{
    public class Command128 : HartCommand
    {
        private readonly DeviceVariableCodes _deviceVariable;
        private readonly UserAlarmFlags _userAlarm;
        private readonly UnitCodes _unit;
        private readonly float _userUpperLimit;
        private readonly float _userLowerLimit;
        private readonly float _hysteresis;

        /// <summary>
        /// The display name carries the variable's byte code, so TemperaturaHuba produces "Write
        /// Device Variable User Limits (#7)".
        /// </summary>
        public Command128(Device device, DeviceVariableCodes deviceVariable, UserAlarmFlags userAlarm, UnitCodes unit, float userUpperLimit, float userLowerLimit, float hysteresis)
            : base(128, device, $"Write Device Variable User Limits (#{(byte)deviceVariable})")
        {
            _deviceVariable = deviceVariable;
            _userAlarm = userAlarm;
            _unit = unit;
            _userUpperLimit = userUpperLimit;
            _userLowerLimit = userLowerLimit;
            _hysteresis = hysteresis;
        }

        public DeviceVariableCodes DeviceVariable { get; private set; }

        public UserAlarmFlags UserAlarm { get; private set; }

        public UnitCodes Units { get; private set; }

        public float UserUpperLimit { get; private set; }

        public float UserLowerLimit { get; private set; }

        public float Hysteresis { get; private set; }

        public override byte[] GetData()
        {
            // Layout: byte 0 is the variable, 1 the alarm flag, 2 the unit code, then three 4-byte
            // floats at offsets 3, 7 and 11, which ends at 15.
            var data = new byte[15];
            data[0] = (byte)_deviceVariable;
            data[1] = (byte)_userAlarm;
            data[2] = (byte)_unit;
            SetFloatValue(_userUpperLimit, data, 3);
            SetFloatValue(_userLowerLimit, data, 7);
            SetFloatValue(_hysteresis, data, 11);

            return data;
        }

        public override bool SetData(byte[] data)
        {
            // Fewer than 15 bytes returns false and leaves every property as it was; a longer
            // reply is read only up to byte 14.
            if (data.Length < 15)
            {
                return false;
            }

            DeviceVariable = (DeviceVariableCodes)data[0];
            UserAlarm = (UserAlarmFlags)data[1];
            Units = (UnitCodes)data[2];
            UserUpperLimit = GetFloatValue(data, 3);
            UserLowerLimit = GetFloatValue(data, 7);
            Hysteresis = GetFloatValue(data, 11);

            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            // Codes 8 to 13 and 29 get texts specific to this command; any other status falls back
            // to the base class description.
            switch (status)
            {
                case 8:
                    return "Set To Nearest Possible Value";
                case 9:
                    return "Lower Limit Value Too High";
                case 10:
                    return "Lower Limit Value Too Low";
                case 11:
                    return "Upper Limit Value Too High";
                case 12:
                    return "Upper Limit Value Too Low";
                case 13:
                    return "Upper And Lower Limit Values Out Of Limits";
                case 29:
                    return "Span Value Too Low (Invalid Span)";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
