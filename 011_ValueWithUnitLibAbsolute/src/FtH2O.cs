/*
 * Holds a pressure in feet of water, where one unit equals 2989.0669 Pa, and converts it to and
 * from pascals; BaseValue returns the pascal value.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public class FtH2O : AbsoluteValueWithUnit
    {
        public FtH2O (double value)
            : base (value ,UnitCodes.FtH2O )
        {
        }
        public static explicit operator FtH2O(double value)
        {
            return new FtH2O(value);
        }

        public static implicit operator FtH2O(Pascal value)
        {
            // Example: 5978.1338 Pa divided by 2989.0669 gives 2 ftH2O.
            return new FtH2O(value / 2989.0669);
        }

        public static implicit operator Pascal(FtH2O value)
        {
            return new Pascal((double)value * 2989.0669);
        }

        public override double BaseValue
        {
            get { return (Pascal)this; }
        }
    }
}
