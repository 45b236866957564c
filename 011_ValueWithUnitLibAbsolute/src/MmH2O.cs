/*
 * Holds a pressure in millimetres of water, 9.80665 Pa per unit, and converts it to and from
 * pascals for BaseValue.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class MmH2O : AbsoluteValueWithUnit
    {
        public MmH2O (double value)
            : base (value ,UnitCodes.mmH2O )
        {
        }
        public static explicit operator MmH2O(double value)
        {
            return new MmH2O(value);
        }

        public static implicit operator MmH2O(Pascal value)
        {
            // Example: 98.0665 Pa gives 10 mmH2O. MmH2O_4_degrees_C uses the same factor, so both
            // classes give equal numbers.
            return new MmH2O(value / 9.80665);
        }

        public static implicit operator Pascal(MmH2O value)
        {
            return new Pascal((double)value * 9.80665);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
