/*
 * Holds a pressure in the G_SqCm unit, where one unit equals 98.0665 Pa, with conversions to and
 * from pascals; BaseValue reports pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class G_SqCm : AbsoluteValueWithUnit
    {
        public G_SqCm (double value)
            : base (value ,UnitCodes.g_SqCm )
        {
        }
        public static explicit operator G_SqCm(double value)
        {
            return new G_SqCm(value);
        }

        public static implicit operator G_SqCm(Pascal value)
        {
            return new G_SqCm(value / 98.0665);
        }

        public static implicit operator Pascal(G_SqCm value)
        {
            // Example: 10 units times 98.0665 gives 980.665 Pa.
            return new Pascal((double)value * 98.0665);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
