/*
 * Models numbers tagged with a HART unit code and supports arithmetic, comparison and unit
 * conversion on them. ValueWithUnit stores the number and the unit code, and each concrete class
 * supplies BaseValue, which is the same amount converted into its family's base unit: Pascal for
 * pressure, Celsius for temperature, Ohm for resistance, MilliVolt for mV, and the raw number for
 * UnknownUnit. AbsoluteValueWithUnit and RelativeValueWithUnit compare through BaseValue. They add
 * or subtract by converting the right operand into the left operand's unit with
 * Extensions.GetInUnit, which hands off to a UnitConverter that again goes through BaseValue.
 * Factory builds the concrete relative class for a unit code, and the Comparer extensions compare
 * after rounding both sides in the left operand's unit.
 */
using System;

namespace ValueWithUnitLib
{
    /// <summary>
    /// Base for absolute values. Subtracting two of them yields a RelativeValueWithUnit, and adding
    /// a relative value to one keeps the result absolute.
    /// </summary>
    public abstract class AbsoluteValueWithUnit : ValueWithUnit
    {

        /// <summary>
        /// Because this base constructor is internal, no type outside this assembly can derive from
        /// the class.
        /// </summary>
        internal AbsoluteValueWithUnit(double value, Hart.Universal.Tables.UnitCodes unit) : base(value, unit) { } // hide public constructor

        /// <summary>
        /// Compares the converted base numbers, so operands in different units of one family
        /// compare by physical size. There is no null check, so a null operand throws
        /// NullReferenceException.
        /// </summary>
        public static Boolean operator<(AbsoluteValueWithUnit left, AbsoluteValueWithUnit right)
        {
            return left.BaseValue < right.BaseValue;
        }

        public static Boolean operator>(AbsoluteValueWithUnit left, AbsoluteValueWithUnit right)
        {
            return left.BaseValue > right.BaseValue;
        }
         
        /// <summary>
        /// Two nulls are equal and a single null is unequal. Otherwise this is an exact double
        /// comparison of BaseValue, so a tiny conversion rounding difference makes two amounts
        /// unequal; Comparer.IsEqual compares after rounding instead.
        /// </summary>
        public static Boolean operator==(AbsoluteValueWithUnit left, AbsoluteValueWithUnit right)
        {
            if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
                return object.ReferenceEquals(left, right);
            return left.BaseValue == right.BaseValue;
        }

        /// <summary>
        /// Returns the negation of operator== in every case, including the null branches and NaN,
        /// where == gives false and != gives true.
        /// </summary>
        public static Boolean operator!=(AbsoluteValueWithUnit left, AbsoluteValueWithUnit right)
        {
            if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
                return !object.ReferenceEquals(left, right);
            return left.BaseValue != right.BaseValue;
        }

        /// <summary>
        /// MemberwiseClone gives a new object with left's concrete type and unit code, and only its
        /// number is replaced, so the sum is expressed in left's unit and neither operand changes.
        /// </summary>
        public static AbsoluteValueWithUnit operator+(AbsoluteValueWithUnit left, AbsoluteValueWithUnit right)
        {
            AbsoluteValueWithUnit result = (AbsoluteValueWithUnit)left.MemberwiseClone();
            // The right operand is converted into left's unit, then the implicit double conversion
            // on ValueWithUnit turns the converted value into its number.
            result.value = result.value + right.GetInUnit(result.Unit);
            return result;
        }

        /// <summary>
        /// The relative operand is converted by Relative.UnitConverter into the absolute value's
        /// unit code. For example, an absolute value in kPa plus a relative Pascal of 500 adds 0.5
        /// to the number.
        /// </summary>
        public static AbsoluteValueWithUnit operator+(AbsoluteValueWithUnit left, RelativeValueWithUnit right)
        {
            AbsoluteValueWithUnit result = (AbsoluteValueWithUnit)left.MemberwiseClone();
            result.value = result.value + right.GetInUnit(result.Unit);
            return result;
        }

        /// <summary>
        /// The difference is built by Relative.Factory in left's unit. If left's number is 5 and
        /// right converts to 3 in that unit, the result is a relative 2. A unit code missing from
        /// the factory's switch yields an UnknownUnit.
        /// </summary>
        public static RelativeValueWithUnit operator-(AbsoluteValueWithUnit left, AbsoluteValueWithUnit right)
        {
            return Extensions.CreateRelativeValueWithUnit
                (left.Value - right.GetInUnit(left.Unit).Value, left.Unit);
        }

        /// <summary>
        /// Subtracting a relative difference keeps the result absolute, with left's concrete type
        /// and unit.
        /// </summary>
        public static AbsoluteValueWithUnit operator-(AbsoluteValueWithUnit left, RelativeValueWithUnit right)
        {
            AbsoluteValueWithUnit result = (AbsoluteValueWithUnit)left.MemberwiseClone();
            result.value = result.value - right.GetInUnit(result.Unit); ;
            return result;
        }

        /// <summary>
        /// Unlike operator==, this compares the stored number and unit code, not BaseValue. Equal
        /// physical amounts given in different units are therefore == but not Equals. Null or any
        /// non-absolute object gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is AbsoluteValueWithUnit)
            {
                AbsoluteValueWithUnit other = obj as AbsoluteValueWithUnit;

                if (this.Value.Equals(other.Value))
                    return this.Unit.Equals(other.Unit);
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Uses ValueWithUnit's hash of Value and Unit, the same two fields Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();

        }
    }

    /// <summary>
    /// Tolerance-based comparisons. The right operand is first converted into the left operand's
    /// unit, then both numbers are rounded with Math.Round to the given number of decimals
    /// (midpoint to even by default) before the comparison.
    /// </summary>
    public static class Comparer
    {
        /// <summary>
        /// Left reaches Math.Round as its own Value through the implicit double conversion. A
        /// decimals argument outside 0 to 15 makes Math.Round throw ArgumentOutOfRangeException.
        /// </summary>
        public static Boolean IsEqual(this AbsoluteValueWithUnit left, AbsoluteValueWithUnit right, int decimals)
        {
            return Math.Round(left,decimals) == Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        /// <summary>
        /// Because rounding comes first, two values that differ only beyond the given decimals are
        /// not reported as less.
        /// </summary>
        public static Boolean IsLess(this AbsoluteValueWithUnit left, AbsoluteValueWithUnit right, int decimals)
        {
            return Math.Round(left, decimals) < Math.Round(right.GetInUnit(left.Unit), decimals);
        }        
        
        public static Boolean IsGreater(this AbsoluteValueWithUnit left, AbsoluteValueWithUnit right, int decimals)
        {
            return Math.Round(left, decimals) > Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        /// <summary>
        /// Rounding first means values that differ only past the given decimals count as equal
        /// here, so the result is true.
        /// </summary>
        public static Boolean IsLessOrEqual(this AbsoluteValueWithUnit left, AbsoluteValueWithUnit right, int decimals)
        {
            return Math.Round(left, decimals) <= Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        public static Boolean IsGreaterOrEqual(this AbsoluteValueWithUnit left, AbsoluteValueWithUnit right, int decimals)
        {
            return Math.Round(left, decimals) >= Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        /// <summary>
        /// For example, a left Bar of 1.004 and a right Pascal of 100400 with decimals 2: right
        /// converts to about 1.004 bar, both round to 1.00, and the result is true.
        /// </summary>
        public static Boolean IsEqual(this RelativeValueWithUnit left, RelativeValueWithUnit right, int decimals)
        { 
            return Math.Round(left, decimals) == Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        public static Boolean IsLess(this RelativeValueWithUnit left, RelativeValueWithUnit right, int decimals)
        {
            return Math.Round(left, decimals) < Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        public static Boolean IsGreater(this RelativeValueWithUnit left, RelativeValueWithUnit right, int decimals)
        {
            return Math.Round(left, decimals) > Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        public static Boolean IsLessOrEqual(this RelativeValueWithUnit left, RelativeValueWithUnit right, int decimals)
        {
            // Same rounding in left's unit as IsLess, with equality after rounding also accepted.
            return Math.Round(left,decimals) <= Math.Round(right.GetInUnit(left.Unit), decimals);
        }

        public static Boolean IsGreaterOrEqual(this RelativeValueWithUnit left, RelativeValueWithUnit right, int decimals)
        {
            return Math.Round(left, decimals) >= Math.Round(right.GetInUnit(left.Unit), decimals);
        }

    }

    /// <summary>
    /// Routes conversion and creation to the Absolute or Relative namespace. The compile-time type
    /// of the argument picks which overload runs.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Delegates to Absolute.UnitConverter.ConvertToUnit and returns an AbsoluteValueWithUnit
        /// in the requested unit code.
        /// </summary>
        public static AbsoluteValueWithUnit GetInUnit(this AbsoluteValueWithUnit value, Hart.Universal.Tables.UnitCodes unit)
        {
            return Absolute.UnitConverter.ConvertToUnit(value, unit);
        }

        /// <summary>
        /// Delegates to Relative.UnitConverter.ConvertToUnit, which reaches the target through the
        /// source's BaseValue.
        /// </summary>
        public static RelativeValueWithUnit GetInUnit(this RelativeValueWithUnit value, Hart.Universal.Tables.UnitCodes unit)
        {
            return Relative.UnitConverter.ConvertToUnit(value, unit);
        }

        /// <summary>
        /// Declared as an extension on double, so a raw number can be wrapped in the absolute type
        /// for a unit code.
        /// </summary>
        public static AbsoluteValueWithUnit CreateAbsoluteValueWithUnit(this double value, Hart.Universal.Tables.UnitCodes unit)
        {
            return Absolute.Factory.CreateValueWithUnit(value, unit);
        }

        /// <summary>
        /// Not an extension method. It is called as a plain static helper, for example by the
        /// absolute subtraction operator.
        /// </summary>
        public static RelativeValueWithUnit CreateRelativeValueWithUnit(double value, Hart.Universal.Tables.UnitCodes unit)
        {
            return Relative.Factory.CreateValueWithUnit(value, unit);
        }
    }

    /// <summary>
    /// Base for relative values. Sums and differences keep the left operand's type and unit.
    /// </summary>
    public abstract class RelativeValueWithUnit : ValueWithUnit
    {
        
        /// <summary>
        /// Because this constructor is internal, only this assembly can add subclasses; the
        /// concrete classes below expose public constructors of their own.
        /// </summary>
        internal RelativeValueWithUnit(double value, Hart.Universal.Tables.UnitCodes unit) : base(value, unit) { } // Hide public constructor

        
        /// <summary>
        /// Same BaseValue comparison as the absolute operators. A null operand throws
        /// NullReferenceException.
        /// </summary>
        public static Boolean operator<(RelativeValueWithUnit left, RelativeValueWithUnit right)
        {
            return left.BaseValue < right.BaseValue;
        }

        public static Boolean operator>(RelativeValueWithUnit left, RelativeValueWithUnit right)
        {
            return left.BaseValue > right.BaseValue;
        }

        /// <summary>
        /// Null handling and exact BaseValue equality match AbsoluteValueWithUnit's operator==.
        /// </summary>
        public static Boolean operator==(RelativeValueWithUnit left, RelativeValueWithUnit right)
        {
            if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
                return object.ReferenceEquals(left, right);
            return left.BaseValue == right.BaseValue;
        }

        public static Boolean operator!=(RelativeValueWithUnit left, RelativeValueWithUnit right)
        {
            if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
                return !object.ReferenceEquals(left, right);
            return left.BaseValue != right.BaseValue;
        }

        /// <summary>
        /// The clone keeps left's concrete type. For example, a Bar of 1 plus a Pascal of 50000:
        /// right converts to Bar 0.5, and the result is a new Bar of 1.5.
        /// </summary>
        public static RelativeValueWithUnit operator+(RelativeValueWithUnit left, RelativeValueWithUnit right)
        {
            RelativeValueWithUnit result = (RelativeValueWithUnit)left.MemberwiseClone();
            result.value = result.value + right.GetInUnit(result.Unit);
            return result;
        }

        /// <summary>
        /// For example, a Bar of 1 minus a Pascal of 50000 gives a new Bar of 0.5, and left itself
        /// is unchanged.
        /// </summary>
        public static RelativeValueWithUnit operator-(RelativeValueWithUnit left, RelativeValueWithUnit right)
        {
            RelativeValueWithUnit result = (RelativeValueWithUnit)left.MemberwiseClone();
            result.value = result.value - right.GetInUnit(result.Unit);
            return result;
        }

        /// <summary>
        /// Compares the stored number and unit code, not BaseValue. A Bar of 1 is == to a Pascal of
        /// 100000 but not Equals to it.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RelativeValueWithUnit)
            {
                RelativeValueWithUnit other = obj as RelativeValueWithUnit;

                if (this.Value.Equals(other.Value))
                    return this.Unit.Equals(other.Unit);
                else
                    return false;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses ValueWithUnit's hash of Value and Unit, the same fields Equals compares.
            return base.GetHashCode();

        }
    }

    /// <summary>
    /// Root type for a number with a HART unit code. Derived classes decide how the number maps to
    /// BaseValue, and IComparable orders by that BaseValue.
    /// </summary>
    public abstract class ValueWithUnit : System.IComparable
    {
        /// <summary>
        /// Besides the constructor, the arithmetic operators assign this field on clones, so each
        /// operator result gets its own number while the operand instances keep theirs.
        /// </summary>
        protected double value;
        protected Hart.Universal.Tables.UnitCodes unit;

        /// <summary>
        /// Constructor hidden from other assemblies
        /// </summary>
        internal ValueWithUnit(double value, Hart.Universal.Tables.UnitCodes unit)
        {
            this.value = value;
            this.unit = unit;
        }

        public double Value { get { return this.value; } }
        public Hart.Universal.Tables.UnitCodes Unit { get { return this.unit; } }

        /// <summary>
        /// Lets any value stand where a double is expected. It yields Value in the value's own
        /// unit, not BaseValue, and it is how Math.Round and the arithmetic operators read
        /// operands. A null argument throws NullReferenceException.
        /// </summary>
        public static implicit operator double(ValueWithUnit valueWithUnit) { return valueWithUnit.Value; }


        /// <summary>
        /// Formats the number, then the enum member name in brackets, for example 2.5 [bar]. The
        /// number uses the current culture's format.
        /// </summary>
        public override string ToString()
        {
            return this.value.ToString() + " [" + this.unit.ToString() + "]";
        }

        /// <summary>
        /// The same amount in the family's base unit. The comparison and equality operators,
        /// CompareTo against another value, and all relative conversions go through it.
        /// </summary>
        public abstract double BaseValue { get; }

        /// <summary>
        /// Combines the hashes of Value and Unit, so values that are Equal, which compares these
        /// two fields, always share a hash.
        /// </summary>
        public override int  GetHashCode()
        {
            return Value.GetHashCode() ^ Unit.GetHashCode();
        }

        /// <summary>
        /// Against another ValueWithUnit this orders by BaseValue. Against a boxed double it orders
        /// by this instance's own Value, with no conversion. Null or any other type throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if(obj is ValueWithUnit)
            {
                ValueWithUnit other = obj as ValueWithUnit;
                return this.BaseValue.CompareTo(other.BaseValue);
            }
            else if (obj is double)
            {
                return this.Value.CompareTo(obj);
            }
            else
                throw new ArgumentException();
        }
    }
}

namespace ValueWithUnitLib.Relative
{
    /// <summary>
    /// Converts by taking the source's BaseValue, reading that number as the target family's base
    /// unit, and casting it through the target class's implicit operator. The source's unit code is
    /// never checked, so the target code must belong to the source's family. Example: a Bar of 2 to
    /// psi gives BaseValue 200000, then a Pascal of 200000, then a Psi of about 29.0075.
    /// </summary>
    public static class UnitConverter
    {
        internal static RelativeValueWithUnit ConvertToUnit(RelativeValueWithUnit value, Hart.Universal.Tables.UnitCodes unit)
        {
            switch (unit)
            {
                    // Pascal is the pressure base, so the base number is wrapped directly.
                    case Hart.Universal.Tables.UnitCodes.Pa                 :   return (Pascal)value.BaseValue;
                    // Every other pressure case wraps the base number as Pascal first, so the
                    // target's implicit Pascal conversion applies.
                    case Hart.Universal.Tables.UnitCodes.mbar               :   return (MilliBar)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.bar                    :   return (Bar)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.kPa                    :   return (KiloPascal)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.MPa                    :   return (MegaPascal)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.InH2O                  :   return (InH2O)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.in_H2O_60_degrees_F        :   return (InH2O_60_degrees_F)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.in_H2O_4_degrees_C         :   return (InH2O_4_degrees_C)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.InHg                   :   return (InHG)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.FtH2O                  :   return (FtH2O)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.mmH2O                  :   return (MmH2O)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.mm_H2O_4_degrees_C         :   return (MmH2O_4_degrees_C)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.m_H2O_4_degrees_C          :   return (mH2O_4_degrees_C)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.mmHg                   :   return (MmHg)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.psi                    :   return (Psi)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.g_SqCm      :   return (G_SqCm)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.kg_SqCm         :   return (Kg_SqCm)((Pascal)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.torr                   :   return (Torr)((Pascal)value.BaseValue);
        
                    // Temperature targets start from Celsius, the unit the temperature classes
                    // report as BaseValue.
                    case Hart.Universal.Tables.UnitCodes.Fahrenheit             :   return (Fahrenheit)((Celsius)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.Kelvin                 :   return (Kelvin)((Celsius)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.Rankine                :   return (Rankine)((Celsius)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.ATM                    :   return (ATM)((Pascal)value.BaseValue);
                    
                    // Ohm is the resistance base, so the number is wrapped directly.
                    case Hart.Universal.Tables.UnitCodes.Ohm                    :   return (Ohm)(value.BaseValue);
                    // Voltage targets start from MilliVolt, the base that MilliVolt.BaseValue
                    // reports.
                    case Hart.Universal.Tables.UnitCodes.Volt                   :   return (Volt)((MilliVolt)value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.mV                     :   return (MilliVolt)(value.BaseValue);
                    case Hart.Universal.Tables.UnitCodes.kOhm                   :   return (KiloOhm)((Ohm)value.BaseValue);
                    
                    
                    case Hart.Universal.Tables.UnitCodes.Celsius                :   return (Celsius)(value.BaseValue);
                    // None is treated as Celsius, the same as in Factory.
                    case Hart.Universal.Tables.UnitCodes.None              :   return (Celsius)(value.BaseValue);
                    // Unlisted codes keep the base number unchanged and attach the requested code
                    // in an UnknownUnit.
                    default: return new UnknownUnit(value.BaseValue, unit);

            }
           
        }

        
    }

    /// <summary>
    /// Wraps a raw number in the concrete relative class for a unit code, with no conversion. None
    /// maps to Celsius, and any unlisted code maps to an UnknownUnit that keeps the given code.
    /// </summary>
    public static class Factory
    {
        public static RelativeValueWithUnit CreateValueWithUnit(double value, Hart.Universal.Tables.UnitCodes unit)
        {
            switch (unit)
            {
                case Hart.Universal.Tables.UnitCodes.Pa: return (Pascal)value;
                case Hart.Universal.Tables.UnitCodes.mbar: return (MilliBar)value;
                case Hart.Universal.Tables.UnitCodes.bar: return (Bar)value;
                case Hart.Universal.Tables.UnitCodes.kPa: return (KiloPascal)value;
                case Hart.Universal.Tables.UnitCodes.MPa: return (MegaPascal)value;
                case Hart.Universal.Tables.UnitCodes.InH2O: return (InH2O)value;
                case Hart.Universal.Tables.UnitCodes.in_H2O_60_degrees_F: return (InH2O_60_degrees_F)value;
                case Hart.Universal.Tables.UnitCodes.in_H2O_4_degrees_C: return (InH2O_4_degrees_C)value;
                case Hart.Universal.Tables.UnitCodes.InHg: return (InHG)value;
                case Hart.Universal.Tables.UnitCodes.FtH2O: return (FtH2O)value;
                case Hart.Universal.Tables.UnitCodes.mmH2O: return (MmH2O)value;
                case Hart.Universal.Tables.UnitCodes.mm_H2O_4_degrees_C: return (MmH2O_4_degrees_C)value;
                case Hart.Universal.Tables.UnitCodes.m_H2O_4_degrees_C: return (mH2O_4_degrees_C)value;
                case Hart.Universal.Tables.UnitCodes.mmHg: return (MmHg)value;
                case Hart.Universal.Tables.UnitCodes.psi: return (Psi)value;
                case Hart.Universal.Tables.UnitCodes.g_SqCm: return (G_SqCm)value;
                case Hart.Universal.Tables.UnitCodes.kg_SqCm: return (Kg_SqCm)value;
                case Hart.Universal.Tables.UnitCodes.torr: return (Torr)value;

                case Hart.Universal.Tables.UnitCodes.Fahrenheit: return (Fahrenheit)value;
                case Hart.Universal.Tables.UnitCodes.Kelvin: return (Kelvin)value;
                case Hart.Universal.Tables.UnitCodes.Rankine: return (Rankine)value;
                case Hart.Universal.Tables.UnitCodes.ATM: return (ATM)value;

                case Hart.Universal.Tables.UnitCodes.Ohm: return (Ohm)value;
                case Hart.Universal.Tables.UnitCodes.kOhm: return (KiloOhm)value;
                case Hart.Universal.Tables.UnitCodes.Volt: return (Volt)value;
                case Hart.Universal.Tables.UnitCodes.mV: return (MilliVolt)value;


                case Hart.Universal.Tables.UnitCodes.Celsius: return (Celsius)value;
                case Hart.Universal.Tables.UnitCodes.None: return (Celsius)value;
                // The number is stored as given, so a later GetInUnit to another unlisted code
                // keeps it unchanged.
                default: return new UnknownUnit(value, unit);
            }

        }
    }

    /// <summary>
    /// The Pascal-to-ATM conversion multiplies by the stored factor and the reverse divides by it,
    /// so 101325 Pa gives about 1 ATM.
    /// </summary>
    public class ATM : RelativeValueWithUnit
    {
        public ATM(double value) : base(value, Hart.Universal.Tables.UnitCodes.ATM) { }
        public static explicit operator ATM(double value) { return new ATM(value); }
        public static implicit operator ATM(Pascal value) { return new ATM((double)value * 9.86923267e-06); }
        public static implicit operator Pascal(ATM value)
        {
            return new Pascal((double)(value) / 9.86923267e-06);
        }
        /// <summary>
        /// The implicit Pascal conversion runs first, then the double conversion reads that
        /// Pascal's number.
        /// </summary>
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Converts by the factor 100000 in both directions, so a Bar of 2 has a BaseValue of 200000.
    /// </summary>
    public class Bar : RelativeValueWithUnit
    {
        public Bar(double value) : base(value, Hart.Universal.Tables.UnitCodes.bar) { }

        public static explicit operator Bar(double value) { return new Bar(value); }
        public static implicit operator Bar(Pascal value) { return new Bar((double)value * 1e-05); }
        public static implicit operator Pascal(Bar value)
        {
            return new Pascal((double)(value) * 100000.0);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Celsius is the temperature base, so BaseValue is its own number.
    /// </summary>
    public class Celsius : RelativeValueWithUnit
    {
        public Celsius(double value) : base(value, Hart.Universal.Tables.UnitCodes.Celsius) { }
        public static explicit operator Celsius(double value) { return new Celsius(value); }

        /// <summary>
        /// Casting a Celsius to Celsius is an identity, so this simply returns Value.
        /// </summary>
        public override double BaseValue { get { return (Celsius)this; } }
    }

    /// <summary>
    /// Converts by scaling alone, with no zero offset. A Fahrenheit of 18 gives a Celsius of 10,
    /// and a Celsius of 10 gives a Fahrenheit of 18.
    /// </summary>
    public class Fahrenheit : RelativeValueWithUnit
    {
        public Fahrenheit(double value) : base(value, Hart.Universal.Tables.UnitCodes.Fahrenheit) { }
        public static explicit operator Fahrenheit(double value) { return new Fahrenheit(value); }
        public static implicit operator Celsius(Fahrenheit value) { return new Celsius((Double)value / 1.8); }
        public static implicit operator Fahrenheit(Celsius value) { return new Fahrenheit((Double)value * 1.8); }
        public override double BaseValue { get { return (Celsius)this; } }
    }

    /// <summary>
    /// Follows the pattern the pressure classes share: an explicit cast from double, implicit
    /// conversions to and from Pascal by one factor, and BaseValue in Pascal. Here a FtH2O of 1 is
    /// 2989.0669 Pa.
    /// </summary>
    public class FtH2O : RelativeValueWithUnit
    {
        public FtH2O(double value) : base(value, Hart.Universal.Tables.UnitCodes.FtH2O) { }
        public static explicit operator FtH2O(double value) { return new FtH2O(value); }
        public static implicit operator FtH2O(Pascal value)
        {
            return new FtH2O((Double)value / 2989.0669);
        }
        public static implicit operator Pascal(FtH2O value)
        {
            return new Pascal((double)(value) * 2989.0669);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// A G_SqCm of 2 gives a BaseValue of 196.133 Pa, and dividing by the same factor converts
    /// back.
    /// </summary>
    public class G_SqCm : RelativeValueWithUnit
    {
        public G_SqCm(double value) : base(value, Hart.Universal.Tables.UnitCodes.g_SqCm) { }
        public static explicit operator G_SqCm(double value) { return new G_SqCm(value); }
        public static implicit operator G_SqCm(Pascal value)
        {
            return new G_SqCm((Double)value / 98.0665);
        }
        public static implicit operator Pascal(G_SqCm value)
        {
            return new Pascal((double)(value) * 98.0665);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Uses the factor 248.6, so 497.2 Pa converts to an InH2O of 2.
    /// </summary>
    public class InH2O : RelativeValueWithUnit
    {
        public InH2O(double value) : base(value, Hart.Universal.Tables.UnitCodes.InH2O) { }
        public static explicit operator InH2O(double value) { return new InH2O(value); }
        public static implicit operator InH2O(Pascal value)
        {
            return new InH2O((Double)value / 248.6);
        }
        public static implicit operator Pascal(InH2O value)
        {
            return new Pascal((double)(value) * 248.6);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Same pattern as InH2O, but with its own factor of 249.0820000069977, so the two units do not
    /// give equal numbers for one pressure.
    /// </summary>
    public class InH2O_4_degrees_C : RelativeValueWithUnit
    {
        public InH2O_4_degrees_C(double value) : base(value, Hart.Universal.Tables.UnitCodes.in_H2O_4_degrees_C) { }
        public static explicit operator InH2O_4_degrees_C(double value) { return new InH2O_4_degrees_C(value); }
        public static implicit operator InH2O_4_degrees_C(Pascal value)
        {
            return new InH2O_4_degrees_C((Double)value / 249.0820000069977);
        }
        public static implicit operator Pascal(InH2O_4_degrees_C value)
        {
            return new Pascal((double)(value) * 249.0820000069977);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Uses a third factor, 248.843, so converting among the three inch-of-water classes changes
    /// the number slightly.
    /// </summary>
    public class InH2O_60_degrees_F : RelativeValueWithUnit
    {
        public InH2O_60_degrees_F(double value) : base(value, Hart.Universal.Tables.UnitCodes.in_H2O_60_degrees_F) { }
        public static explicit operator InH2O_60_degrees_F(double value) { return new InH2O_60_degrees_F(value); }
        public static implicit operator InH2O_60_degrees_F(Pascal value)
        {
            return new InH2O_60_degrees_F((Double)value / 248.843);
        }
        public static implicit operator Pascal(InH2O_60_degrees_F value)
        {
            return new Pascal((double)(value) * 248.843);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// A value of 1 converts to 3386.38866667 Pa, and Pascal converts back by division.
    /// </summary>
    public class InHG : RelativeValueWithUnit
    {
        public InHG(double value) : base(value, Hart.Universal.Tables.UnitCodes.InHg) { }
        public static explicit operator InHG(double value) { return new InHG(value); }
        public static implicit operator InHG(Pascal value)
        {
            return new InHG((Double)value / 3386.38866667);
        }
        public static implicit operator Pascal(InHG value)
        {
            return new Pascal((double)(value) * 3386.38866667);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Converts to and from Celsius as an identity, so a Kelvin of 10 gives a Celsius of 10.
    /// </summary>
    public class Kelvin : RelativeValueWithUnit
    {
        public Kelvin(double value) : base(value, Hart.Universal.Tables.UnitCodes.Kelvin) { }
        public static explicit operator Kelvin(double value) { return new Kelvin(value); }
        
        public static implicit operator Celsius(Kelvin value) { return new Celsius((Double)value); }
        public static implicit operator Kelvin(Celsius value) { return new Kelvin((Double)value); }
        public override double BaseValue { get { return (Celsius)this; } }
    }

    /// <summary>
    /// Uses the factor 98066.5, 1000 times the G_SqCm factor, so a Kg_SqCm of 1 equals a G_SqCm of
    /// 1000.
    /// </summary>
    public class Kg_SqCm : RelativeValueWithUnit
    {
        public Kg_SqCm(double value) : base(value, Hart.Universal.Tables.UnitCodes.kg_SqCm) { }
        public static explicit operator Kg_SqCm(double value) { return new Kg_SqCm(value); }
        public static implicit operator Kg_SqCm(Pascal value)
        {
            return new Kg_SqCm((Double)value / 98066.5);
        }
        public static implicit operator Pascal(Kg_SqCm value)
        {
            return new Pascal((double)(value) * 98066.5);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// BaseValue is in Ohm, so a KiloOhm of 2.2 reports 2200.
    /// </summary>
    public class KiloOhm : RelativeValueWithUnit
    {
        public KiloOhm(double value) : base(value, Hart.Universal.Tables.UnitCodes.kOhm) { }
        public static explicit operator KiloOhm(double value) { return new KiloOhm(value); }
        public static implicit operator Ohm(KiloOhm value)
        {
            return new Ohm((double)(value) * 1000.0);
        }
        public static implicit operator KiloOhm(Ohm value)
        {
            return new KiloOhm((double)(value) / 1000.0);
        }
        public override double BaseValue { get { return (Ohm)this; } }
    }


    /// <summary>
    /// A KiloPascal of 3 reports a BaseValue of 3000, and a Pascal of 500 converts to a KiloPascal
    /// of 0.5.
    /// </summary>
    public class KiloPascal : RelativeValueWithUnit
    {
        public KiloPascal(double value) : base(value, Hart.Universal.Tables.UnitCodes.kPa) { }
        public static explicit operator KiloPascal(double value) { return new KiloPascal(value); }
        public static implicit operator Pascal(KiloPascal value)
        {
            return new Pascal((double)(value) * 1000.0);
        }
        public static implicit operator KiloPascal(Pascal value)
        {
            return new KiloPascal((double)(value) / 1000.0);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Scales by 1e+06, so a MegaPascal of 0.1 reports a BaseValue of 100000.
    /// </summary>
    public class MegaPascal : RelativeValueWithUnit
    {
        public MegaPascal(double value) : base(value, Hart.Universal.Tables.UnitCodes.MPa) { }
        public static explicit operator MegaPascal(double value) { return new MegaPascal(value); }
        public static implicit operator Pascal(MegaPascal value)
        {
            return new Pascal((double)(value) * 1e+06);
        }
        public static implicit operator MegaPascal(Pascal value)
        {
            return new MegaPascal((double)(value) / 1e+06);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Uses the factor 9806.65, 1000 times the MmH2O factor, so an mH2O_4_degrees_C of 1 equals an
    /// MmH2O of 1000.
    /// </summary>
    public class mH2O_4_degrees_C : RelativeValueWithUnit
    {
        public mH2O_4_degrees_C(double value) : base(value, Hart.Universal.Tables.UnitCodes.m_H2O_4_degrees_C) { }
        public static explicit operator mH2O_4_degrees_C(double value) { return new mH2O_4_degrees_C(value); }
        public static implicit operator mH2O_4_degrees_C(Pascal value)
        {
            return new mH2O_4_degrees_C((Double)value / 9806.65);
        }
        public static implicit operator Pascal(mH2O_4_degrees_C value)
        {
            return new Pascal((double)(value) * 9806.65);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Pascal to millibar multiplies by 0.01 and the reverse multiplies by 100, so 250 Pa gives a
    /// MilliBar of 2.5.
    /// </summary>
    public class MilliBar : RelativeValueWithUnit
    {
        public MilliBar(double value) : base(value, Hart.Universal.Tables.UnitCodes.mbar) { }
        public static explicit operator MilliBar(double value) { return new MilliBar(value); }
        public static implicit operator MilliBar(Pascal value)
        {
            return new MilliBar((double)value * 0.01);
        }
        public static implicit operator Pascal(MilliBar value)
        {
            return new Pascal((double)(value) * 100.0);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// MilliVolt is the voltage base, so BaseValue returns its own number through an identity cast.
    /// </summary>
    public class MilliVolt : RelativeValueWithUnit
    {
        public MilliVolt(double value) : base(value, Hart.Universal.Tables.UnitCodes.mV) { }
        public static explicit operator MilliVolt(double value) { return new MilliVolt(value); }
        public override double BaseValue { get { return (MilliVolt)this; } }
    }

    /// <summary>
    /// MmH2O and MmH2O_4_degrees_C share the factor 9.80665, so they give equal numbers for the
    /// same pressure.
    /// </summary>
    public class MmH2O : RelativeValueWithUnit
    {
        public MmH2O(double value) : base(value, Hart.Universal.Tables.UnitCodes.mmH2O) { }
        public static explicit operator MmH2O(double value) { return new MmH2O(value); }
        public static implicit operator MmH2O(Pascal value)
        {
            return new MmH2O((Double)value / 9.80665);
        }
        public static implicit operator Pascal(MmH2O value)
        {
            return new Pascal((double)(value) * 9.80665);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    public class MmH2O_4_degrees_C : RelativeValueWithUnit
    {
        public MmH2O_4_degrees_C(double value) : base(value, Hart.Universal.Tables.UnitCodes.mm_H2O_4_degrees_C) { }
        public static explicit operator MmH2O_4_degrees_C(double value) { return new MmH2O_4_degrees_C(value); }
        public static implicit operator MmH2O_4_degrees_C(Pascal value)
        {
            return new MmH2O_4_degrees_C((Double)value / 9.80665);
        }
        public static implicit operator Pascal(MmH2O_4_degrees_C value)
        {
            return new Pascal((double)(value) * 9.80665);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Uses the factor 133.32239, close to but not equal to Torr's 133.322368, so converting
    /// between MmHg and Torr changes the number slightly.
    /// </summary>
    public class MmHg : RelativeValueWithUnit
    {
        public MmHg(double value) : base(value, Hart.Universal.Tables.UnitCodes.mmHg) { }
        public static explicit operator MmHg(double value) { return new MmHg(value); }
        public static implicit operator MmHg(Pascal value)
        {
            return new MmHg((Double)value / 133.32239);
        }
        public static implicit operator Pascal(MmHg value)
        {
            return new Pascal((double)(value) * 133.32239);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Ohm is the resistance base, so BaseValue is its own number.
    /// </summary>
    public class Ohm : RelativeValueWithUnit
    {
        public Ohm(double value) : base(value, Hart.Universal.Tables.UnitCodes.Ohm) { }
        public static explicit operator Ohm(double value) { return new Ohm(value); }

        public override double BaseValue { get { return (Ohm)this; } }
    }

    /// <summary>
    /// Every pressure class converts through this type, and its explicit cast from double is how
    /// ConvertToUnit reads a base number as pressure.
    /// </summary>
    public class Pascal : RelativeValueWithUnit
    {
        public Pascal(double value) : base(value, Hart.Universal.Tables.UnitCodes.Pa) { }
        public static explicit operator Pascal(double value) { return new Pascal(value); }

        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// A Psi of 1 reports a BaseValue of 6894.75729 Pa.
    /// </summary>
    public class Psi : RelativeValueWithUnit
    {
        public Psi(double value) : base(value, Hart.Universal.Tables.UnitCodes.psi) { }
        public static explicit operator Psi(double value) { return new Psi(value); }

        public static implicit operator Psi(Pascal value)
        { 
            return new Psi((Double)value / 6894.75729);
        }
        public static implicit operator Pascal(Psi value)
        {
            return new Pascal((double)(value) * 6894.75729);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Multiplies by 9, then divides by 5, so a Celsius of 10 gives a Rankine of 18, and a Rankine
    /// of 18 gives a Celsius of 10.
    /// </summary>
    public class Rankine : RelativeValueWithUnit
    {
        public Rankine(double value) : base(value, Hart.Universal.Tables.UnitCodes.Rankine) { }
        public static explicit operator Rankine(double value) { return new Rankine(value); }
        public static implicit operator Rankine(Celsius value) { return new Rankine((Double)value * 9 / 5); }
        public static implicit operator Celsius(Rankine value)
        {
            return new Celsius((Double)value * 5 / 9);
        }
        public override double BaseValue { get { return (Celsius)this; } }
    }

    /// <summary>
    /// Uses the factor 133.322368 in both directions.
    /// </summary>
    public class Torr : RelativeValueWithUnit
    {
        public Torr(double value) : base(value, Hart.Universal.Tables.UnitCodes.torr) { }
        public static explicit operator Torr(double value) { return new Torr(value); }
        public static implicit operator Torr(Pascal value)
        {
            return new Torr((Double)value / 133.322368);
        }
        public static implicit operator Pascal(Torr value)
        {
            return new Pascal((Double)value * 133.322368);
        }
        public override double BaseValue { get { return (Pascal)this; } }
    }

    /// <summary>
    /// Holds any unit code the switches do not list. BaseValue is the stored number itself, so
    /// converting to another unlisted code keeps the number and only changes the code.
    /// </summary>
    public class UnknownUnit : RelativeValueWithUnit
    {
        public UnknownUnit(double value, Hart.Universal.Tables.UnitCodes unit) : base(value, unit) { }

        public override double BaseValue { get { return (Double)this; } }
    }
}
