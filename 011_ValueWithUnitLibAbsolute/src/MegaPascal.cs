/*
 * Holds a pressure in megapascals, scaled by one million to and from Pascal, and reports pascals
 * through BaseValue.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class MegaPascal : AbsoluteValueWithUnit
    {
        public MegaPascal (double value)
            : base (value ,UnitCodes.MPa )
        {
        }
        public static explicit operator MegaPascal(double value)
        {
            return new MegaPascal(value);
        }

        public static implicit operator Pascal(MegaPascal value)
        {
            // Example: 0.25 MPa times 1e6 gives 250000 Pa. A value above about 1.8e302 overflows
            // the double to infinity.
            return new Pascal(value * 1e6);
        }

        public static implicit operator MegaPascal(Pascal value)
        {
            return new MegaPascal(value / 1e6);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
