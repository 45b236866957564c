/*
 * Command 129 asks for the user limits of one device variable. GetData sends only its one-byte
 * code, and SetData decodes a 15-byte reply laid out exactly as Command128 packs its request.
 */
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.Msp1Specific.Commands
{
    public class Command129 : HartCommand
    {
        private readonly DeviceVariableCodes _deviceVariable;

        public Command129(Universal.Device device, DeviceVariableCodes deviceVariable)
            : base(129, device, $"Read Device Variable User Limits (#{(byte)deviceVariable})")
        {
            _deviceVariable = deviceVariable;
        }

        public DeviceVariableCodes DeviceVariable { get; private set; }

        public UserAlarmFlags UserAlarm { get; private set; }

        public UnitCodes Units { get; private set; }

        public float UserUpperLimit { get; private set; }

        public float UserLowerLimit { get; private set; }

        public float Hysteresis { get; private set; }

        public override byte[] GetData()
        {
            return new[] { (byte)_deviceVariable };
        }

        public override bool SetData(byte[] data)
        {
            // A reply under 15 bytes returns false with every property untouched. Byte 0 echoes
            // the variable, and bytes 3, 7 and 11 start the upper limit, lower limit and
            // hysteresis.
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
    }
}
