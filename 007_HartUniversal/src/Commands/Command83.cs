/*
 * Resets the trim of one device variable by sending its code as one byte. A reply replaces
 * VariableCode with the echoed code, rebuilt in the enum type of the original code. Status text
 * covers invalid or disallowed variable indexes and the DR values 32 to 36.
 */
using System;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command83 : HartCommand
    {
        public Command83(Device device, Enum variableCode)
            : base(83, device,
                $"Reset Device Variable Trim (#{(byte) (DeviceVariableCodes) variableCode})")
        {
            VariableCode = variableCode;
        }

        public Enum VariableCode { get; private set; }

        public override byte[] GetData()
        {
            return new[] {Convert.ToByte(VariableCode)};
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            // An unlisted byte still yields a value of that enum type, because Enum.ToObject does
            // not check member names.
            VariableCode = (Enum) Enum.ToObject(VariableCode.GetType(), data[0]);
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 17:
                    return "Invalid Device Variable Index. The Device Variable does not exist in this Field Device.";

                case 19:
                    return "Device Variable index not allowed for this command";

                case 32:
                    return "Busy (A DR Could Not Be Started)";

                case 33:
                    return "DR Initiated";

                case 34:
                    return "DR Running";

                case 35:
                    return "DR Dead";

                case 36:
                    return "DR Conflict";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
