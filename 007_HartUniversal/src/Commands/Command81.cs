/*
 * Reads the trim guidelines for one device variable: which trim points are supported, their units,
 * the allowed ranges for the lower and upper points, and the minimum gap between them. GetData
 * sends the variable code, and SetData overwrites VariableCode with the echo, rebuilt in the
 * original enum type.
 */
using System;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command81 : HartCommand
    {
        public Command81(Device device, Enum variableCode)
            : base(81, device, $"Read Device Variable Trim Guidelines (#{(byte) (DeviceVariableCodes) variableCode})")
        {
            VariableCode = variableCode;
        }

        public Enum VariableCode { get; private set; }

        public TrimPointCodes TrimPointsSupported { get; set; }

        public UnitCodes TrimPointsUnitCodes { get; set; }

        public float MinimumLowerTrimPointValue { get; private set; }
        public float MaximumLowerTrimPointValue { get; private set; }

        public float MinimumUpperTrimPointValue { get; private set; }
        public float MaximumUpperTrimPointValue { get; private set; }

        public float MinimumDifferential { get; private set; }

        public override byte[] GetData()
        {
            return new[] {Convert.ToByte(VariableCode)};
        }

        public override bool SetData(byte[] data)
        {
            // Three single bytes at 0 to 2 are followed by five 4-byte floats at 3, 7, 11, 15 and
            // 19; the last float ends at offset 22, so 23 bytes are needed.
            if (data.Length < 23)
            {
                return false;
            }

            VariableCode = (Enum) Enum.ToObject(VariableCode.GetType(), data[0]);
            TrimPointsSupported = (TrimPointCodes) data[1];
            TrimPointsUnitCodes = (UnitCodes) data[2];
            MinimumLowerTrimPointValue = GetFloatValue(data, 3);
            MaximumLowerTrimPointValue = GetFloatValue(data, 7);
            MinimumUpperTrimPointValue = GetFloatValue(data, 11);
            MaximumUpperTrimPointValue = GetFloatValue(data, 15);
            MinimumDifferential = GetFloatValue(data, 19);
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                // The text for statuses 17 and 19 matches Command80 and Command83.
                case 17:
                    return "Invalid Device Variable Index. The Device Variable does not exist in this Field Device.";

                case 19:
                    return "Device Variable index not allowed for this command";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
