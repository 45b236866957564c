/*
 * Holds a pressure in inches of mercury, 3386.38866667 Pa per unit, with conversions to and from
 * pascals; BaseValue yields pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class InHG : AbsoluteValueWithUnit
    {
        public InHG (double value)
            : base (value ,UnitCodes.InHg )
        {
        }
        public static explicit operator InHG(double value)
        {
            return new InHG(value);
        }

        public static implicit operator InHG(Pascal value)
        {
            return new InHG(value / 3386.3886666700);
        }

        public static implicit operator Pascal(InHG value)
        {
            // Example: 30 inHg times 3386.38866667 gives about 101591.66 Pa.
            return new Pascal((double)value * 3386.3886666700);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
