/*
 * Writes a damping value for one device variable as a code byte followed by a 4-byte float.
 * SetData reads the echoed code and damping into Code and Damping, while the requested values stay
 * in the private fields.
 */
using System;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command55 : HartCommand
    {
        private readonly Enum _code;
        private readonly float _damping;

        public Command55(Device device, Enum code, float damping)
            : base(55, device,
                $"Write Device Variable Damping Value (#{(byte) (DeviceVariableCodes) code})")
        {
            _code = code;
            _damping = damping;
        }

        public Enum Code { get; private set; }

        public float Damping { get; private set; }

        public override byte[] GetData()
        {
            // Byte 0 holds the code and bytes 1 to 4 hold the float written by SetFloatValue, so
            // the payload is always five bytes.
            var result = new byte[5];
            result[0] = Convert.ToByte(_code);
            SetFloatValue(_damping, result, 1);
            return result;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 5)
            {
                return false;
            }

            // The echoed code takes the enum type of the code given to the constructor.
            Code = (Enum) Enum.ToObject(_code.GetType(), data[0]);
            Damping = GetFloatValue(data, 1);
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 3:
                    return "Passed Parameter Too Large";

                case 4:
                    return "Passed Parameter Too Small";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
