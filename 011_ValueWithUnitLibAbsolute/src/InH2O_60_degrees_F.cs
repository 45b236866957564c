/*
 * Holds a pressure in inches of water at 60 °F, using 248.843 Pa per unit, and converts it to and
 * from pascals for BaseValue.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class InH2O_60_degrees_F : AbsoluteValueWithUnit
    {
        public InH2O_60_degrees_F (double value)
            : base (value ,UnitCodes.in_H2O_60_degrees_F )
        {
        }
        public static explicit operator InH2O_60_degrees_F(double value)
        {
            return new InH2O_60_degrees_F(value);
        }

        public static implicit operator InH2O_60_degrees_F(Pascal value)
        {
            // Example: 248.843 Pa gives 1 unit. This factor differs from the one in the plain
            // InH2O class and the one in the 4 °C class, so equal pascals give different numbers
            // in each.
            return new InH2O_60_degrees_F(value / 248.843);
        }

        public static implicit operator Pascal(InH2O_60_degrees_F value)
        {
            return new Pascal((double)value * 248.843);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
