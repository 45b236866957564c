/*
 * Holds a resistance in kilo-ohms and converts it to and from Ohm, the base resistance unit here,
 * which BaseValue returns.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class KiloOhm : AbsoluteValueWithUnit
    {
        public KiloOhm (double value)
            : base (value ,UnitCodes.kOhm )
        {
        }
        public static explicit operator KiloOhm(double value)
        {
            return new KiloOhm(value);
        }

        public static implicit operator Ohm(KiloOhm value)
        {
            // Example: 4.7 kOhm times 1000 gives an Ohm of 4700.
            return new Ohm(value * 1000.0);
        }

        public static implicit operator KiloOhm(Ohm value)
        {
            return new KiloOhm(value / 1000.0);
        }

        public override double BaseValue
        {
            get { return (Ohm)this; }
        }
    }
}
