/*
 * Holds a pressure in inches of water at 4 °C, using 249.0820000069977 Pa per unit, with
 * conversions to and from pascals; BaseValue returns pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class InH2O_4_degrees_C : AbsoluteValueWithUnit
    {
        public InH2O_4_degrees_C (double value)
            : base (value ,UnitCodes.in_H2O_4_degrees_C )
        {
        }
        public static explicit operator InH2O_4_degrees_C(double value)
        {
            return new InH2O_4_degrees_C(value);
        }

        public static implicit operator InH2O_4_degrees_C(Pascal value)
        {
            // The same factor divides here and multiplies below, so a round trip through pascals
            // returns the starting number up to floating-point rounding.
            return new InH2O_4_degrees_C(value / 249.0820000069977);
        }

        public static implicit operator Pascal(InH2O_4_degrees_C value)
        {
            return new Pascal((double)value * 249.0820000069977);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
