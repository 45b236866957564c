/*
 * Byte flags that name each of the eight bits of the field device status, so that several
 * conditions can be tested on one byte with HasFlag.
 */
using System;

namespace Hart.Universal.Statuses
{
    [Flags]
    public enum FieldDeviceStatusFlags : byte
    {
        FieldDeviceMalfunction = 0x80,
        ConfigurationChanged = 0x40,
        ColdStart = 0x20,
        MoreStatusAvailable = 0x10,
        PrimaryVariableAnalogOutputFixed = 0x8,
        PrimaryVariableAnalogOutputSaturated = 0x4,
        NonPrimaryVariableOutOfLimits = 0x2,
        PrimaryVariableOutOfLimits = 0x1
    }
}
