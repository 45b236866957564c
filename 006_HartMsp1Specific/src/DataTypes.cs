/*
 * Device variable codes and the user alarm switch used by commands 128, 129 and 132. The codes run
 * from 0x00 to 0x07 and from 0xF0 to 0xFA, with none defined in between.
 */
namespace Hart.Msp1Specific
{
    public enum DeviceVariableCodes : byte
    {
        CisnienieRoznicowe = 0x00,
        CisnieniePt1 = 0x01,
        CisnieniePt2 = 0x02,
        TemperaturaCzujnikaPt1 = 0x03,
        TemperaturaCzujnikaPt2 = 0x04,
        TemperaturaCpuPt1 = 0x05,
        TemperaturaCpuPt2 = 0x06,
        TemperaturaHuba = 0x07,
        UserUnit = 0xF0,
        PercentRange = 0xF4,
        LoopCurrent = 0xF5,
        PrimaryVariable = 0xF6,
        SecondaryVariable = 0xF7,
        TertiaryVariable = 0xF8,
        QuaternaryVariable = 0xF9,
        NotUsed = 0xFA
    }

    /// <summary>
    /// This enum is not byte-backed, so commands cast it to byte when packing; both values fit.
    /// </summary>
    public enum UserAlarmFlags
    {
        Off = 0x00,
        On = 0x01
    }
}
