/*
 * Five single-bit flags from 0x01 to 0x10, with int as the underlying type.
 */
using System;

namespace Hart.MptSpecific
{
    [Flags]
    public enum SensorBurnouts
    {
        AD_BOUT2 = 0x0001,
        AD_BOUT3 = 0x0002,
        AD_BOUT4 = 0x0004,
        AD_BOUT5 = 0x0008,
        AD_BOUTI = 0x0010
    }

}
