/*
 * Mirrors the upper-trim command for the lower trim point. The constructor's channel, unit and
 * float feed only GetData's 6-byte request, and SetData fills the Chan, Unit and LowerTrimPoint
 * properties from the reply. Reading those properties before a successful SetData gives defaults,
 * not the values that were sent.
 */
using System;
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MpcSpecific.Commands
{
    public class Command131 : HartCommand
    {
        private readonly Byte _chan;
        private readonly UnitCodes _unit;
        private readonly Single _lowerTrimPoint;

        public Command131(Device device, Byte chan, UnitCodes unit, Single lowerTrimPoint) : base(131, device, "Write lower sensor trim point")
        {
            _chan = chan;
            _unit = unit;
            _lowerTrimPoint = lowerTrimPoint;
        }

        public override Byte[] GetData()
        {
            // Byte 0 holds the channel and byte 1 the unit code; the float starts at offset 2 and
            // ends the array.
            var retval = new Byte[6];
            retval[0] = _chan;
            retval[1] = (Byte)_unit;
            SetFloatValue(_lowerTrimPoint, retval, 2);
            return retval;
        }

        public override Boolean SetData(Byte[] data)
        {
            // Replies under six bytes return false and nothing is stored.
            if (data.Length < 6)
            {
                return false;
            }

            Chan = data[0];
            // Any byte is accepted here, because the cast to UnitCodes is not range-checked.
            Unit = (UnitCodes)data[1];
            LowerTrimPoint = GetFloatValue(data, 2);
            return true;
        }

        public UnitCodes Unit { get; set; }

        public Single LowerTrimPoint { get; set; }

        public Byte Chan { get; set; }

        protected override String GetCommandSpecificStatusDescription(Byte status)
        {
            switch (status)
            {
                // Only these three codes have texts specific to this command; the base class
                // describes all others.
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
