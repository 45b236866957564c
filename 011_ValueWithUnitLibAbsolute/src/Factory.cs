/*
 * Turns a raw number and a unit code into the matching unit object without changing the number:
 * each case wraps the value through that type's explicit conversion from double. Each pressure,
 * temperature, resistance and voltage code listed maps to one class in this namespace. Codes with
 * no case become an UnknownUnit that keeps the given code. Callers then use BaseValue or
 * UnitConverter to move between units of the same kind.
 */
using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public static class Factory
    {
        /// <summary>
        /// Example: (12.5, UnitCodes.psi) returns a Psi holding 12.5, whose BaseValue is about
        /// 86184.47 Pa.
        /// </summary>
        public static AbsoluteValueWithUnit CreateValueWithUnit(double value, Hart.Universal.Tables.UnitCodes unit)
        {
            switch (unit)
            {
                case UnitCodes.Pa:
                    return  (Absolute.Pascal)value ;
                case UnitCodes.mbar:
                    return  (Absolute.MilliBar)value ;
                case UnitCodes.bar:
                    return  (Absolute.Bar)value ;
                case UnitCodes.kPa:
                    return  (Absolute.KiloPascal)value ;
                case UnitCodes.MPa:
                    return  (Absolute.MegaPascal)value ;
                case UnitCodes.InH2O:
                    return  (Absolute.InH2O)value ;
                case UnitCodes.in_H2O_60_degrees_F:
                    return  (Absolute.InH2O_60_degrees_F)value ;
                case UnitCodes.in_H2O_4_degrees_C:
                    return  (Absolute.InH2O_4_degrees_C)value ;
                case UnitCodes.InHg:
                    return  (Absolute.InHG)value ;
                case UnitCodes.FtH2O:
                    return  (Absolute.FtH2O)value ;
                case UnitCodes.mmH2O:
                    return  (Absolute.MmH2O)value ;
                case UnitCodes.mm_H2O_4_degrees_C:
                    return  (Absolute.MmH2O_4_degrees_C)value ;
                case UnitCodes.m_H2O_4_degrees_C:
                    return  (Absolute.mH2O_4_degrees_C)value ;
                case UnitCodes.mmHg:
                    return  (Absolute.MmHg)value ;
                case UnitCodes.psi:
                    return  (Absolute.Psi)value ;
                case UnitCodes.g_SqCm:
                    return  (Absolute.G_SqCm)value ;
                case UnitCodes.kg_SqCm:
                    return  (Absolute.Kg_SqCm)value ;
                case UnitCodes.torr:
                    return  (Absolute.Torr)value ;
                case UnitCodes.Fahrenheit:
                    return  (Absolute.Fahrenheit)value ;
                case UnitCodes.Kelvin:
                    return  (Absolute.Kelvin)value ;
                case UnitCodes.Rankine:
                    return  (Absolute.Rankine)value ;
                case UnitCodes.ATM:
                    return  (Absolute.ATM)value ;
                case UnitCodes.Ohm:
                    return (Absolute.Ohm)value ;
                case UnitCodes.kOhm:
                    return (Absolute.KiloOhm)value ;
                case UnitCodes.Volt:
                    // The qualified name picks the Volt in the Absolute namespace, not the one in
                    // Relative.
                    return (Absolute.Volt)value;
                case UnitCodes.mV:
                    return (Absolute.MilliVolt)value;
                case UnitCodes.Celsius:
                    return (Absolute.Celsius)value;
                // UnitCodes.None is not kept as an unknown code; it produces a Celsius holding the
                // number, the same result as the Celsius case.
                case UnitCodes.None:
                    return (Absolute.Celsius)value;                    
                default:
                    // The unmatched code is passed to the base constructor together with the
                    // value, and UnknownUnit's BaseValue returns the number as given.
                    return new Absolute.UnknownUnit(value,unit );
            }
        }
    }
}
