/*
 * Holds a pressure in metres of water at 4 °C, 9806.65 Pa per unit, which is 1000 times the
 * MmH2O_4_degrees_C factor; BaseValue returns pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class mH2O_4_degrees_C : AbsoluteValueWithUnit
    {
        public mH2O_4_degrees_C (double value)
            : base (value ,UnitCodes.m_H2O_4_degrees_C )
        {
        }
        public static explicit operator mH2O_4_degrees_C(double value)
        {
            return new mH2O_4_degrees_C(value);
        }

        public static implicit operator mH2O_4_degrees_C(Pascal value)
        {
            // Example: 9806.65 Pa gives 1 unit, and 98066.5 Pa gives 10.
            return new mH2O_4_degrees_C(value / 9806.65);
        }

        public static implicit operator Pascal(mH2O_4_degrees_C value)
        {
            return new Pascal((double)value * 9806.65);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
