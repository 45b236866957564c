/*
 * Wraps a pressure in standard atmospheres and converts it through pascals, the base unit of the
 * pressure types, so BaseValue reports the value in pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class ATM : AbsoluteValueWithUnit
    {
        public ATM (double value)
            : base (value ,UnitCodes.ATM )
        {
        }

        public static explicit operator ATM(double value)
        {
            return new ATM(value);
        }


        public static implicit operator ATM(Pascal value)
        {
            // Example: 101325 Pa times 9.86923267E-6 gives about 1.0 atm.
            return new ATM(value * 9.86923267E-6);
        }

        public static implicit operator Pascal(ATM value)
        {
            return new Pascal(value / 9.86923267E-6);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
