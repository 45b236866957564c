/*
 * Analog output alarm modes as byte values; ALARM_CURRENT_LOW is zero, and each other member is a
 * distinct single bit.
 */
namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public enum MyAnalogOutputMode : byte
    {
        ALARM_CURRENT_HI = 0x40,
        ALARM_CURRENT_CUSTOM = 0x20,
        ALARM_LIMITS_CUSTOM = 0x10,
        ALARM_CURRENT_LAST_VALUE = 0x08,
        ALARM_CURRENT_LOW = 0x00
    };
}
