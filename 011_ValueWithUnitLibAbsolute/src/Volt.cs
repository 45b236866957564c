/*
 * Holds an absolute voltage in volts and converts it to and from MilliVolt, the base voltage unit,
 * so BaseValue returns millivolts.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Volt : AbsoluteValueWithUnit
    {
        public Volt (double value)
            : base (value ,UnitCodes.Volt )
        {
        }

        public static explicit operator Volt(double value)
        {
            return new Volt(value);
        }


        public static implicit operator MilliVolt(Volt value)
        {
            return new MilliVolt(value * 1000.0);
        }

        public static implicit operator Volt(MilliVolt value)
        {
            // Example: 3300 mV divided by 1000 gives 3.3 V. UnitConverter uses this conversion to
            // reach the Volt code.
            return new Volt(value / 1000.0);
        }

        public override double BaseValue
        {
            get { return (MilliVolt)this; }
        }
    }
}
