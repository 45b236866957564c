/*
 * Converts a unit object into another unit of the same kind by going through a base unit. Each
 * source type's BaseValue reports its value in pascals, Celsius, ohms or millivolts. The switch on
 * the target code wraps that number in the base type and then applies the target type's implicit
 * conversion from it. The method is internal to this assembly and returns a new object rather than
 * changing its input.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public static class UnitConverter
    {

        /// <summary>
        /// Example: a Bar of 1 has a BaseValue of 100000; with UnitCodes.psi that becomes a Pascal
        /// of 100000 and then a Psi of about 14.504. The target code alone decides how the number
        /// is read: it is read as pascals for any pressure code, whatever the source type.
        /// </summary>
        internal static ValueWithUnitLib.AbsoluteValueWithUnit ConvertToUnit(ValueWithUnitLib.AbsoluteValueWithUnit value, Hart.Universal.Tables.UnitCodes unit)
        {
            switch (unit)
            {
                case UnitCodes.Pa:
                    return  (Absolute.Pascal)value.BaseValue;
                case UnitCodes.mbar:
                    return  (Absolute.MilliBar)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.bar:
                    return  (Absolute.Bar)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.kPa:
                    return  (Absolute.KiloPascal)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.MPa:
                    return (Absolute.MegaPascal) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.InH2O:
                    return  (Absolute.InH2O)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.in_H2O_60_degrees_F:
                    return (Absolute.InH2O_60_degrees_F) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.in_H2O_4_degrees_C:
                    return (Absolute.InH2O_4_degrees_C) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.InHg:
                    return  (Absolute.InHG)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.FtH2O:
                    return  (Absolute.FtH2O)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.mmH2O:
                    return  (Absolute.MmH2O)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.mm_H2O_4_degrees_C:
                    return (Absolute.MmH2O_4_degrees_C) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.m_H2O_4_degrees_C:
                    return (Absolute.mH2O_4_degrees_C) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.mmHg:
                    return  (Absolute.MmHg)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.psi:
                    return  (Absolute.Psi)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.g_SqCm:
                    return  (Absolute.G_SqCm)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.kg_SqCm:
                    return  (Absolute.Kg_SqCm)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.torr:
                    return  (Absolute.Torr)(Absolute.Pascal)value.BaseValue;
                // Temperature targets read the base number as Celsius: a Fahrenheit of 212 has a
                // BaseValue of 100, and with UnitCodes.Kelvin it gives 373.15.
                case UnitCodes.Fahrenheit:
                    return  (Absolute.Fahrenheit)(Absolute.Celsius)value.BaseValue;
                case UnitCodes.Kelvin:
                    return  (Absolute.Kelvin)(Absolute.Celsius)value.BaseValue;
                case UnitCodes.Rankine:
                    return  (Absolute.Rankine)(Absolute.Celsius)value.BaseValue;
                case UnitCodes.ATM:
                    return  (Absolute.ATM)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.Ohm:
                    return (Absolute.Ohm)value.BaseValue;
                // The voltage base is millivolts: a MilliVolt of 1500 becomes an Absolute Volt of
                // 1.5.
                case UnitCodes.Volt:
                    return (Absolute.Volt)(Absolute.MilliVolt)value.BaseValue;
                case UnitCodes.mV:
                    return (Absolute.MilliVolt)value.BaseValue;
                case UnitCodes.kOhm:
                    return (Absolute.KiloOhm)(Absolute.Ohm)value.BaseValue;
                case UnitCodes.Celsius:
                    return (Absolute.Celsius)value.BaseValue;
                // None gives a Celsius holding the base number, as in Factory.
                case UnitCodes.None:
                    return (Absolute.Celsius)value.BaseValue;
                default:
                    // Unmatched codes keep the base number without any scaling, tagged with the
                    // requested code.
                    return new Absolute.UnknownUnit(value.BaseValue,unit);
            }
        }
    }
}
