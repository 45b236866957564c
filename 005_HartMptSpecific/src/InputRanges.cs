/*
 * Input range codes carried as byte 0 of commands 145 and 146; each Description attribute holds
 * the display text.
 */
using System.ComponentModel;

namespace Hart.MptSpecific
{
    public enum InputRanges : byte
    {
        [Description("100 mV")] _100_mV = 0x00,
        [Description("1 V")] _1_V = 0x01,

        [Description("400 Ohm")] _400_Ohm = 0x80,
        [Description("2200 Ohm")] _2200_Ohm = 0x81,
        
        [Description("0 - 100 mV")] _zero_100mV = 0xF0,
        [Description("0 - 1 V")] _zero_1V = 0xF1
    }
}
