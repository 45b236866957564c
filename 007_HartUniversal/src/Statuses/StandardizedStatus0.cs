/*
 * Flags for eight standardized status conditions, one per bit from 0x01 to 0x80; the enum is
 * int-backed although all of its values fit in a byte.
 */
using System;

namespace Hart.Universal.Statuses
{
    [Flags]
    public enum StandardizedStatus0
    {
        DeviceVariableSimulationActive = 0x1,
        NonVolatileMemoryDefect = 0x2,
        VolatileMemoryDefect = 0x4,
        WatchdogResetExecuted = 0x8,
        PowerSupplyConditionsOutofRange = 0x10,
        EnvironmentalConditionsOutofRange = 0x20,
        ElectronicDefect = 0x40,
        DeviceConfigurationLocked = 0x80,
    }
}
