/*
 * Holds a number whose unit code has no dedicated class; BaseValue returns the number unchanged.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class UnknownUnit : AbsoluteValueWithUnit
    {
        public UnknownUnit (double value,UnitCodes unit)
            : base (value ,unit )
        {
        }
        


        public override double BaseValue
        {
            get { return (double)this; }
        }
    }
}
