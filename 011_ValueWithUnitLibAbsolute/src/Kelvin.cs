/*
 * Holds a temperature in kelvin and converts it to and from Celsius by a 273.15 offset; BaseValue
 * returns the Celsius value.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Kelvin : AbsoluteValueWithUnit
    {
        public Kelvin (double value)
            : base (value ,UnitCodes.Kelvin )
        {
        }

        public static explicit operator Kelvin(double value)
        {
            return new Kelvin(value);
        }

        public static implicit operator Celsius(Kelvin value)
        {
            // Example: 300 K gives 26.85 °C, and 0 K gives -273.15 °C.
            return new Celsius((double)value - 273.15);
        }

        public static implicit operator Kelvin(Celsius value)
        {
            return new Kelvin((double)value + 273.15);
        }

        public override double BaseValue
        {
            get { return (Celsius)this; }
        }
    }
}
