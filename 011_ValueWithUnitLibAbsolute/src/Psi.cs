/*
 * Holds a pressure in pounds per square inch, 6894.75729 Pa per unit, with conversions to and from
 * pascals; BaseValue yields pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Psi : AbsoluteValueWithUnit
    {
        public Psi (double value)
            : base (value ,UnitCodes.psi )
        {
        }
        public static explicit operator Psi(double value)
        {
            return new Psi(value);
        }

        public static implicit operator Psi(Pascal value)
        {
            // Example: 101325 Pa divided by 6894.75729 gives about 14.696 psi.
            return new Psi(value / 6894.75729 );
        }

        public static implicit operator Pascal(Psi value)
        {
            return new Pascal((double)value * 6894.75729 );
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
