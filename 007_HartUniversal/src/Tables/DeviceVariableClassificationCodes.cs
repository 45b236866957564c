/*
 * Int-backed classification codes; Command8, Command9 and Command54 cast reply bytes into this
 * type.
 */
namespace Hart.Universal.Tables
{
    public enum DeviceVariableClassificationCodes
    {
        NotClassified = 0,
        Temperature = 64,
        Pressure = 65
    }
}
