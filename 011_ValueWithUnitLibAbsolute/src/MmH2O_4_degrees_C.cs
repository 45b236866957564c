/*
 * Holds a pressure in millimetres of water at 4 °C, with conversions to and from pascals at
 * 9.80665 Pa per unit; BaseValue yields pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class MmH2O_4_degrees_C : AbsoluteValueWithUnit
    {
        public MmH2O_4_degrees_C (double value)
            : base (value ,UnitCodes.mm_H2O_4_degrees_C )
        {
        }
        public static explicit operator MmH2O_4_degrees_C(double value)
        {
            return new MmH2O_4_degrees_C(value);
        }

        public static implicit operator MmH2O_4_degrees_C(Pascal value)
        {
            // This is the same factor as in MmH2O, so converting between the two through pascals
            // leaves the number unchanged; 19.6133 Pa gives 2 units.
            return new MmH2O_4_degrees_C(value / 9.80665);
        }

        public static implicit operator Pascal(MmH2O_4_degrees_C value)
        {
            return new Pascal((double)value * 9.80665);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
