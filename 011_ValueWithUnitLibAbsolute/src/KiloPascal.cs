/*
 * Holds a pressure in kilopascals, scaled by 1000 to and from Pascal. BaseValue returns the pascal
 * value so that other pressure units can convert from it.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class KiloPascal : AbsoluteValueWithUnit
    {
        public KiloPascal (double value)
            : base (value ,UnitCodes.kPa )
        {
        }
        public static explicit operator KiloPascal(double value)
        {
            return new KiloPascal(value);
        }

        public static implicit operator Pascal(KiloPascal value)
        {
            return new Pascal(value * 1000.0);
        }

        public static implicit operator KiloPascal(Pascal value)
        {
            // Example: 2500 Pa divided by 1000 gives 2.5 kPa.
            return new KiloPascal(value / 1000.0);
        }

        public override double BaseValue
        {
            get { return (Pascal) this; }
        }
    }
}
