/*
 * Holds a pressure in inches of water, taken here as 248.6 Pa per unit, and converts it to and
 * from pascals for BaseValue.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class InH2O : AbsoluteValueWithUnit
    {
        public InH2O (double value)
            : base (value ,UnitCodes.InH2O )
        {
        }
        public static explicit operator InH2O(double value)
        {
            return new InH2O(value);
        }

        public static implicit operator InH2O(Pascal value)
        {
            // Example: 497.2 Pa divided by 248.6 gives 2 inH2O.
            return new InH2O(value / 248.6);
        }

        public static implicit operator Pascal(InH2O value)
        {
            return new Pascal((double)value * 248.6);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
