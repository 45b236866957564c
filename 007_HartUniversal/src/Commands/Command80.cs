/*
 * Reads the lower and upper trim points of one device variable. GetData sends the variable code,
 * and SetData reads a layout of code, units code and two floats, replacing VariableCode with the
 * echoed code of the same enum type.
 */
using System;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command80 : HartCommand
    {
        public Command80(Device device, Enum variableCode)
            : base(80, device, $"Read Device Variable Trim Points (#{(byte) (DeviceVariableCodes) variableCode})")
        {
            VariableCode = variableCode;
        }

        public Enum VariableCode { get; private set; }

        public UnitCodes TrimPointsUnitCode { get; set; }

        public float LowerTrimPoint { get; private set; }

        public float UpperTrimPoint { get; private set; }

        public override byte[] GetData()
        {
            return new[] {Convert.ToByte(VariableCode)};
        }

        public override bool SetData(byte[] data)
        {
            // The layout is the code at 0, the units at 1, the lower point at 2 to 5 and the upper
            // point at 6 to 9, so ten bytes is the minimum.
            if (data.Length < 10)
            {
                return false;
            }

            VariableCode = (Enum) Enum.ToObject(VariableCode.GetType(), data[0]);
            TrimPointsUnitCode = (UnitCodes) data[1];
            LowerTrimPoint = GetFloatValue(data, 2);
            UpperTrimPoint = GetFloatValue(data, 6);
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

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
