/*
 * Int-backed device profile codes with gaps; a byte read from a reply must be cast, and unlisted
 * values stay unnamed.
 */
namespace Hart.Universal.Tables
{
    public enum DeviceProfileCodes
    {
        ProcessAutomationDevice = 0x1,
        DiscreteDevice = 0x2,
        Hybrid_ProcessAutomation_Discrete = 0x3,
        IO_System = 0x4,
        DiscreteAdapter = 0xE,
        WirelessHartProcessAutomationDevice = 0x81
    }
}
