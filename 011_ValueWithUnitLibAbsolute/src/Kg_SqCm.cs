/*
 * Holds a pressure in the Kg_SqCm unit, 98066.5 Pa each or 1000 times the G_SqCm factor, with
 * conversions to and from pascals; BaseValue yields pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Kg_SqCm : AbsoluteValueWithUnit
    {
        public Kg_SqCm (double value)
            : base (value ,UnitCodes.kg_SqCm )
        {
        }
        public static explicit operator Kg_SqCm(double value)
        {
            return new Kg_SqCm(value);
        }

        public static implicit operator Kg_SqCm(Pascal value)
        {
            // Example: 196133 Pa divided by 98066.5 gives 2 units.
            return new Kg_SqCm(value / 98066.5);
        }

        public static implicit operator Pascal(Kg_SqCm value)
        {
            return new Pascal((double)value * 98066.5);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
