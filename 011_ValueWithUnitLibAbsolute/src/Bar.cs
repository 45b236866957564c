/*
 * Holds a pressure in bar and converts it to and from pascals, which BaseValue returns.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Bar : AbsoluteValueWithUnit
    {
        public Bar (double value)
            : base (value ,UnitCodes.bar )
        {
        }

        public static explicit operator Bar(double value)
        {
            return new Bar(value);
        }


        public static implicit operator Bar(Pascal value)
        {
            // 10e-6 equals 1e-5, the inverse of the 100000 factor below, so 100000 Pa becomes 1
            // bar.
            return new Bar(value * 10e-6);
        }

        public static implicit operator Pascal(Bar value)
        {
            return new Pascal((double)value * 100000);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
