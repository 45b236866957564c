/*
 * Writes the units for one device variable. The constructor's code and unit go out as two bytes,
 * and SetData stores the echoed pair in Code and Unit, leaving the requested values in the private
 * fields.
 */
using System;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command53 : HartCommand
    {
        private readonly Enum _code;
        private readonly UnitCodes _unit;

        public Command53(Device device, Enum code, UnitCodes unit)
            : base(53, device,
                $"Write Device Variable Units (#{(byte) (DeviceVariableCodes) code})")
        {
            _code = code;
            _unit = unit;
        }

        public Enum Code { get; private set; }

        public UnitCodes Unit { get; private set; }

        public override byte[] GetData()
        {
            return new[] {Convert.ToByte(_code), (byte) _unit};
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 2)
            {
                return false;
            }

            // The echoed code is rebuilt with the enum type of the requested code; the unit byte
            // is cast directly.
            Code = (Enum) Enum.ToObject(_code.GetType(), data[0]);
            Unit = (UnitCodes) data[1];
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 11:
                    return "Invalid Device Variable Code";

                case 12:
                    return "Invalid Units Code";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
