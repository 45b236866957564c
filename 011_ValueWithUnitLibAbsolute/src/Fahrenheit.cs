/*
 * Holds a temperature in degrees Fahrenheit and converts it both ways through Celsius, which
 * BaseValue returns.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Fahrenheit : AbsoluteValueWithUnit
    {
        public Fahrenheit (double value)
            : base (value ,UnitCodes.Fahrenheit)
        {
        }
        public static explicit operator Fahrenheit(double value)
        {
            return new Fahrenheit(value);
        }

        public static implicit operator Celsius(Fahrenheit value)
        {
            // Example: 212 °F gives (212 - 32) / 1.8 = 100 °C.
            return new Celsius((value - 32.0) / 1.8);
        }

        public static implicit operator Fahrenheit(Celsius value)
        {
            // This is the inverse of the operator above: 100 °C times 1.8 plus 32 gives 212 °F.
            return new Fahrenheit(value * 1.8 + 32.0);
        }

        public override double BaseValue
        {
            get { return (Celsius)this; }
        }
    }
}
