/*
 * Byte codes from 0xF2 to 0xFA. Command9 and Command51 use this type when no codes are given, and
 * several command descriptions cast to it.
 */
namespace Hart.Universal.Tables
{
    public enum DeviceVariableCodes : byte
    {
        BatteryVoltage = 0xF2,
        BatteryLife = 0xF3,
        PercentRange = 0xF4,
        LoopCurrent = 0xF5,
        PrimaryVariable = 0xF6,
        SecondaryVariable = 0xF7,
        TertiaryVariable = 0xF8,
        QuaternaryVariable = 0xF9,
        NotUsed = 0xFA
    }
}
