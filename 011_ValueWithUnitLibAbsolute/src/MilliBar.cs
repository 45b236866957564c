/*
 * Holds a pressure in millibar and converts it to and from pascals at 100 Pa per millibar;
 * BaseValue returns pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class MilliBar : AbsoluteValueWithUnit
    {
        public MilliBar (double value)
            : base (value ,UnitCodes.mbar )
        {
        }
        public static explicit operator MilliBar(double value)
        {
            return new MilliBar(value);
        }

        public static implicit operator MilliBar(Pascal value)
        {
            // Multiplying by 0.01 is the inverse of the 100.0 factor below: 1013.25 Pa becomes
            // 10.1325 mbar.
            return new MilliBar(value * 0.01);
        }

        public static implicit operator Pascal(MilliBar value)
        {
            return new Pascal((double)value * 100.0);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
