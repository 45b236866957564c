/*
 * Measure type codes carried as byte 4 of commands 145 and 146. They are plain codes, so 0xc1 is a
 * value of its own, not 0xc0 plus a flag.
 */
using System.ComponentModel;

namespace Hart.MptSpecific
{
    public enum MeasureTypeCodes : byte
    {
        [Description("SV1")] SV1 = 0x00,
        [Description("SV2")] SV2 = 0x01,

        [Description("SV1 - SV2")] SV1_minus_SV2 = 0x80,
        [Description("SV2 - SV1")] SV2_minus_SV1 = 0x81,

        [Description("Average")] Average = 0xc0,
        [Description("Average if both valid")] AverageIfBothValid = 0xc1,

        [Description("Min")] Min = 0xdc,
        [Description("Max")] Max = 0xdd
    }
}
