/*
 * Eight single-bit flags: the DUND bits fill the low nibble and the DOVR bits the high nibble.
 */
using System;

namespace Hart.MptSpecific
{
    [Flags]
    public enum SensorFaults
    {
        AD_DUND0 = 0x0001,
        AD_DUND1 = 0x0002,
        AD_DUND2 = 0x0004,
        AD_DUND3 = 0x0008,

        AD_DOVR0 = 0x0010,
        AD_DOVR1 = 0x0020,
        AD_DOVR2 = 0x0040,
        AD_DOVR3 = 0x0080
    }
}
