/*
 * Writes one trim point for a device variable. The constructor's code, trim point selector, units
 * and value become a 7-byte payload, and the echoed reply overwrites those same properties. The
 * status table covers process range, trim, computation, span, units, index and DR results, and any
 * other value goes to the base class.
 */
using System;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command82 : HartCommand
    {
        /// <summary>
        /// The variable code is cast to DeviceVariableCodes only to build the description; for
        /// example, SecondaryVariable appears as #247.
        /// </summary>
        public Command82(Device device, Enum variableCode, TrimPointCodes trimPoint, UnitCodes unit, float trimPointValue)
            : base(82, device, $"Write Device Variable Trim Point (#{(byte) (DeviceVariableCodes) variableCode})")
        {
            VariableCode = variableCode;
            TrimPoint = trimPoint;
            TrimPointsUnitCode = unit;
            TrimPointValue = trimPointValue;
        }

        public TrimPointCodes TrimPoint { get; private set; }
        public Enum VariableCode { get; private set; }

        public UnitCodes TrimPointsUnitCode { get; set; }

        public float TrimPointValue { get; private set; }

        public override byte[] GetData()
        {
            // Bytes 0 to 2 hold the code, the trim point and the units; SetFloatValue fills bytes
            // 3 to 6 with the value.
            var result = new byte[7];
            result[0] = Convert.ToByte(VariableCode);
            result[1] = (byte) TrimPoint;
            result[2] = (byte) TrimPointsUnitCode;
            SetFloatValue(TrimPointValue, result, 3);
            return result;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 7)
            {
                return false;
            }

            // The echo replaces the request properties, so a call to GetData after SetData sends
            // the values the device returned.
            VariableCode = (Enum) Enum.ToObject(VariableCode.GetType(), data[0]);
            TrimPoint = (TrimPointCodes) data[1];
            TrimPointsUnitCode = (UnitCodes) data[2];
            TrimPointValue = GetFloatValue(data, 3);
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 9:
                    return "Applied Process Too High";

                case 10:
                    return "Applied Process Too Low";

                case 11:
                    return "Trim Error, Excess Correction Attempted";

                case 13:
                    return "Computation Error, Trim Values Were Not Changed";

                case 14:
                    return "Span Too Small";

                case 17:
                    return "Invalid Device Variable Index. The Device Variable does not exist in this Field Device.";

                case 18:
                    return "Invalid Units Code";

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
