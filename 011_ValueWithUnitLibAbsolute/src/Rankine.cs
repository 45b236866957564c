/*
 * Holds a temperature in degrees Rankine and converts it through Celsius. Celsius is shifted to
 * kelvin by 273.15 and then scaled by 9/5. BaseValue returns Celsius.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Rankine : AbsoluteValueWithUnit
    {
        public Rankine (double value)
            : base (value ,UnitCodes.Rankine )
        {
        }
        public static explicit operator Rankine(double value)
        {
            return new Rankine(value);
        }

        public static implicit operator Rankine(Celsius value)
        {
            // Example: 0 °C gives (0 + 273.15) * 9 / 5 = 491.67 °R, and the operator below maps
            // that back to 0.
            return new Rankine(((double)value + 273.15) * 9.0 / 5.0 );
        }

        public static implicit operator Celsius(Rankine value)
        {
            return new Celsius((double)value * 5.0 / 9.0 - 273.15 );
        }

        public override double BaseValue
        {
            get { return (Celsius)this; }
        }
    }
}
