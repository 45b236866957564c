using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public static class UnitConverter
    {

        internal static ValueWithUnitLib.Absolute.AbsoluteValueWithUnit ConvertToUnit(ValueWithUnitLib.Absolute.AbsoluteValueWithUnit value, Hart.Universal.Tables.UnitCodes unit)
        {
            switch (unit)
            {
                case UnitCodes.Pascal:
                    return  (Absolute.Pascal)value.BaseValue;
                case UnitCodes.MilliBar:
                    return  (Absolute.MilliBar)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.bar:
                    return  (Absolute.Bar)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.KiloPascal:
                    return  (Absolute.KiloPascal)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.MegaPascal:
                    return (Absolute.MegaPascal) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.InH2O:
                    return  (Absolute.InH2O)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.InH2O60degreesF:
                    return (Absolute.InH2O_60_degrees_F) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.InH2O4degreesC:
                    return (Absolute.InH2O_4_degrees_C) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.InHG:
                    return  (Absolute.InHG)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.FtH2O:
                    return  (Absolute.FtH2O)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.MmH2O:
                    return  (Absolute.MmH2O)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.MmH2O4degreesC:
                    return (Absolute.MmH2O_4_degrees_C) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.MH2O4degreesC:
                    return (Absolute.mH2O_4_degrees_C) (Absolute.Pascal) value.BaseValue;
                case UnitCodes.MmHg:
                    return  (Absolute.MmHg)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.psi:
                    return  (Absolute.Psi)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.gSqCm:
                    return  (Absolute.G_SqCm)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.KgSqCm:
                    return  (Absolute.Kg_SqCm)(Absolute.Pascal)value.BaseValue;
                case UnitCodes.Torr:
                    return  (Absolute.Torr)(Absolute.Pascal)value.BaseValue;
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
                case UnitCodes.Volt:
                    return (Absolute.Volt)(Absolute.MilliVolt)value.BaseValue;
                case UnitCodes.MilliVolt:
                    return (Absolute.MilliVolt)value.BaseValue;
                case UnitCodes.KiloOhm:
                    return (Absolute.KiloOhm)(Absolute.Ohm)value.BaseValue;
                case UnitCodes.Celsius:
                    return (Absolute.Celsius)value.BaseValue;
                case UnitCodes.Missing:
                    return (Absolute.Celsius)value.BaseValue;
                default:
                    return new Absolute.UnknownUnit(value.BaseValue,unit);
            }
        }
    }
}
