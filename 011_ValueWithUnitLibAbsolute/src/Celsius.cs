/*
 * Holds a temperature in degrees Celsius, the base unit of the temperature types. BaseValue
 * returns the stored number unchanged, and the other temperature types convert through this class.
 */
using System;
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Celsius : AbsoluteValueWithUnit
    {
        public Celsius (double value)
            : base (value ,UnitCodes.Celsius)
        {
        }

        public static explicit operator Celsius(double value)
        {
            return new Celsius(value);
        }

        public override double BaseValue
        {
            get { return (Double)this; }
        }
    }
}
