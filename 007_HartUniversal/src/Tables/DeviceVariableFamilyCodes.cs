/*
 * Family codes 4 to 14 in sequence, plus NotUsed at 250; Command54 casts reply byte 22 into this
 * type.
 */
namespace Hart.Universal.Tables
{
    public enum DeviceVariableFamilyCodes
    {
        Temperature = 4,
        Pressure = 5,
        ValveActuator = 6,
        SimplePidControl = 7,
        pH = 8,
        Conductuvuty = 9,
        Totalizer = 10,
        Level = 11,
        VortexFlow = 12,
        MagFlow = 13,
        CoriolisFlow = 14,
        NotUsed = 250
    }
}
