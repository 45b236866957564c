/*
 * Holds a pressure in pascals, the base unit of every pressure class here. BaseValue returns the
 * stored number, and each other pressure type converts to and from Pascal.
 */
using System;
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Pascal : AbsoluteValueWithUnit
    {
        public Pascal (double value)
            : base (value ,UnitCodes.Pa )
        {
        }
        public static explicit operator Pascal(double value)
        {
            return new Pascal(value);
        }

        public override double BaseValue
        {
            get { return (Double)this; }
        }
    }
}
