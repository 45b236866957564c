/*
 * Byte flags for the analog output mode. Only the top five bits are named, and the Description
 * attributes hold display text.
 */
using System;
using System.ComponentModel;

namespace Hart.MptSpecific
{
    [Flags]
    public enum AnalogOutputMode : byte
    {
        [Description("Namur mode")] NAMUR_MODE = 0x80,
        [Description("Alarm current hi")] ALARM_CURRENT_HI = 0x40,
        [Description("Alarm current custom")] ALARM_CURRENT_CUSTOM = 0x20,
        [Description("Alarm limits custom")] ALARM_LIMITS_CUSTOM = 0x10,
        [Description("Alarm current last value")] ALARM_CURRENT_LAST_VALUE = 0x08
    }
}
