/*
 * Builds and parses the exchange that writes an upper sensor trim point. The constructor stores
 * channel, unit and trim value, and GetData packs them into a 6-byte request. SetData copies the
 * device's reply into the public properties. The readonly fields feed only the request and the
 * properties only show the reply, so the properties keep their defaults until SetData succeeds.
 */
using System;
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MpcSpecific.Commands
{
    public class Command130 : HartCommand
    {
        private readonly Byte _chan;
        private readonly UnitCodes _unit;
        private readonly Single _upperTrimPoint;

        public Command130(Device device, Byte chan, UnitCodes unit, Single upperTrimPoint) : base(130, device, "Write upper sensor trim point")
        {
            _chan = chan;
            _unit = unit;
            _upperTrimPoint = upperTrimPoint;
        }

        public override Byte[] GetData()
        {
            // Layout: byte 0 is the channel, byte 1 the unit code, and bytes 2 to 5 the float
            // written by SetFloatValue.
            var retval = new Byte[6];
            retval[0] = _chan;
            retval[1] = (Byte)_unit;
            SetFloatValue(_upperTrimPoint, retval, 2);
            return retval;
        }

        public override Boolean SetData(Byte[] data)
        {
            // A shorter reply returns false and leaves every property as it was; bytes beyond the
            // sixth are ignored.
            if (data.Length < 6)
            {
                return false;
            }

            Chan = data[0];
            // The enum cast does not check the byte, so an unknown unit code is kept as a raw
            // number.
            Unit = (UnitCodes)data[1];
            UpperTrimPoint = GetFloatValue(data, 2);
            return true;
        }

        public UnitCodes Unit { get; set; }

        public Single UpperTrimPoint { get; set; }

        public Byte Chan { get; set; }

        protected override String GetCommandSpecificStatusDescription(Byte status)
        {
            switch (status)
            {
                // Statuses 11, 12 and 14 get texts specific to this command; any other code is
                // passed on to the base class.
                case 11:
                    return "Excess correction";
                case 12:
                    return "Invalid unit code";
                case 14:
                    return "Span too small";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
