/*
 * Holds a pressure in millimetres of mercury, 133.32239 Pa per unit, converting it to and from
 * pascals; BaseValue returns pascals.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class MmHg : AbsoluteValueWithUnit
    {
        public MmHg (double value)
            : base (value ,UnitCodes.mmHg )
        {
        }
        public static explicit operator MmHg(double value)
        {
            return new MmHg(value);
        }

        public static implicit operator MmHg(Pascal value)
        {
            return new MmHg(value / 133.32239);
        }

        public static implicit operator Pascal(MmHg value)
        {
            // Example: 760 mmHg times 133.32239 gives about 101325 Pa.
            return new Pascal((double)value * 133.32239);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
