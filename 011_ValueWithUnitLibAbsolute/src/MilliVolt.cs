/*
 * Holds a voltage in millivolts, the base unit of the voltage types, so BaseValue returns the
 * stored number and Volt converts through this class.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class MilliVolt : AbsoluteValueWithUnit
    {
        public MilliVolt (double value)
            : base (value ,UnitCodes.mV )
        {
        }
        public static explicit operator MilliVolt(double value)
        {
            return new MilliVolt(value);
        }

        public override double BaseValue
        {
            get { return (double)this; }
        }
    }
}
