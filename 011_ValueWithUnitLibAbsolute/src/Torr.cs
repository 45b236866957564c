/*
 * Holds a pressure in torr, 133.322368 Pa per unit, converting it to and from pascals; BaseValue
 * returns the pascal value.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Torr : AbsoluteValueWithUnit
    {
        public Torr (double value)
            : base (value ,UnitCodes.torr )
        {
        }
        public static explicit operator Torr(double value)
        {
            return new Torr(value);
        }

        public static implicit operator Torr(Pascal value)
        {
            // This factor is slightly different from the MmHg factor of 133.32239, so equal
            // pascals give slightly different torr and mmHg numbers.
            return new Torr(value / 133.322368 );
        }

        public static implicit operator Pascal(Torr value)
        {
            return new Pascal((double)value * 133.322368 );
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
