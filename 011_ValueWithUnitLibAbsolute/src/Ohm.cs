/*
 * Holds a resistance in ohms, the base unit that KiloOhm converts through; BaseValue returns the
 * stored number unchanged.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class Ohm : AbsoluteValueWithUnit
    {
        public Ohm (double value)
            : base (value ,UnitCodes.Ohm )
        {
        }
        public static explicit operator Ohm(double value)
        {
            return new Ohm(value);
        }

        public override double BaseValue
        {
            get { return (double) this; }
        }
    }
}
