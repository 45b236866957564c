using Hart.Universal.Tables;

namespace ValueWithUnitLib.Absolute
{
    public static class Factory
    {
        public static Absolute.AbsoluteValueWithUnit CreateValueWithUnit(double value, Hart.Universal.Tables.UnitCodes unit)
        {
            switch (unit)
            {
                case UnitCodes.Pascal:
                    return  (Absolute.Pascal)value ;
                case UnitCodes.MilliBar:
                    return  (Absolute.MilliBar)value ;
                case UnitCodes.bar:
                    return  (Absolute.Bar)value ;
                case UnitCodes.KiloPascal:
                    return  (Absolute.KiloPascal)value ;
                case UnitCodes.MegaPascal:
                    return  (Absolute.MegaPascal)value ;
                case UnitCodes.InH2O:
                    return  (Absolute.InH2O)value ;
                case UnitCodes.InH2O60degreesF:
                    return  (Absolute.InH2O_60_degrees_F)value ;
                case UnitCodes.InH2O4degreesC:
                    return  (Absolute.InH2O_4_degrees_C)value ;
                case UnitCodes.InHG:
                    return  (Absolute.InHG)value ;
                case UnitCodes.FtH2O:
                    return  (Absolute.FtH2O)value ;
                case UnitCodes.MmH2O:
                    return  (Absolute.MmH2O)value ;
                case UnitCodes.MmH2O4degreesC:
                    return  (Absolute.MmH2O_4_degrees_C)value ;
                case UnitCodes.MH2O4degreesC:
                    return  (Absolute.mH2O_4_degrees_C)value ;
                case UnitCodes.MmHg:
                    return  (Absolute.MmHg)value ;
                case UnitCodes.psi:
                    return  (Absolute.Psi)value ;
                case UnitCodes.gSqCm:
                    return  (Absolute.G_SqCm)value ;
                case UnitCodes.KgSqCm:
                    return  (Absolute.Kg_SqCm)value ;
                case UnitCodes.Torr:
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
                case UnitCodes.KiloOhm:
                    return (Absolute.KiloOhm)value ;
                case UnitCodes.Volt:
                    return (Absolute.Volt)value;
                case UnitCodes.MilliVolt:
                    return (Absolute.MilliVolt)value;
                case UnitCodes.Celsius:
                    return (Absolute.Celsius)value;
                case UnitCodes.Missing:
                    return (Absolute.Celsius)value;                    
                default:
                    return new Absolute.UnknownUnit(value,unit );
            }
        }
    }
}
