using System.ComponentModel;

namespace Hart.Universal.Tables
{
    /// <summary>Unit code</summary>
    public enum UnitCodes : byte
    {
        /// <summary>None</summary>
        None = 0,
        /// <summary>Celsius [°C]</summary>
        [Description("°C")]
        Celsius = 32,
        /// <summary>Fahrenheit [°F]</summary>
        [Description("°F")]
        Fahrenheit = 33,
        /// <summary>Rankine [°R = °F + 459.67]</summary>
        [Description("°R")]
        Rankine = 34,
        /// <summary>Kelvin [K = °C + 273.15]</summary>
        [Description("K")]
        Kelvin = 35,
        /// <summary>Inch of water 20 degrees Celsius</summary>
        [Description("in H₂O")]
        InH2O = 1,
        /// <summary>Inch of mercury 0 degrees Celsius</summary>
        [Description("in Hg")]
        InHg = 2,
        /// <summary>Feet of water 20 degrees Celsius</summary>
        [Description("Ft H₂O")]
        FtH2O = 3,
        /// <summary>Milimetres of water 20 degrees Celsius</summary>
        [Description("mm H₂O")]
        mmH2O = 4,
        /// <summary>Milimetres of mercury 0 degrees Celsius</summary>
        [Description("mm Hg")]
        mmHg = 5,
        /// <summary>Pounds per square inch</summary>
        [Description("psi")]
        psi = 6,
        /// <summary>Bars</summary>
        [Description("bar")]
        bar = 7,
        /// <summary>Millibars</summary>
        [Description("mbar")]
        mbar = 8,
        /// <summary>Grams per square centimeter</summary>
        [Description("G/cm²")]
        g_SqCm = 9,
        /// <summary>Kilograms per square centimeter</summary>
        [Description("kG/cm²")]
        kg_SqCm = 10,
        /// <summary>Pascals</summary>
        [Description("Pa")]
        Pa = 11,
        /// <summary>Kilopascals</summary>
        [Description("kPa")]
        kPa = 12,
        /// <summary>Torrs</summary>
        [Description("torr")]
        torr = 13,
        /// <summary>Atmospheres</summary>
        [Description("atm")]
        ATM = 14,
        /// /// <summary>Inch of water 60 degrees Fahrenheit</summary>
        [Description("in H₂0 (60°F)")]
        in_H2O_60_degrees_F = 145,
        /// <summary>Meters of water 4 degC</summary>
        [Description("m H₂O (4°C)")]
        m_H2O_4_degrees_C = 171,
        /// <summary>Megapascals</summary>
        [Description("MPa")]
        MPa = 237,
        /// <summary>Inch of water 4 degrees Celsius</summary>
        [Description("in H₂O (4°C)")]
        in_H2O_4_degrees_C = 238,
        /// <summary>Milimetres of water 4 degrees Celsius</summary>
        [Description("mm H₂O (4°C)")]
        mm_H2O_4_degrees_C = 239,
        /// <summary>Millivolts</summary>
        [Description("mV")]
        mV = 36,
        /// <summary>Volts</summary>
        [Description("V")]
        Volt = 58,
        /// <summary>Ohms</summary>
        [Description("Ω")]
        Ohm = 37,
        /// <summary>Kilohms</summary>
        [Description("kΩ")]
        kOhm = 163,
        /// <summary>Milliamperes</summary>
        [Description("mA")]
        mA = 39,
    }
}
