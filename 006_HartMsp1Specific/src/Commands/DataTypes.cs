/*
 * Byte codes used by the local control and transducer commands. LcdFlags occupies bits 0 to 3 and
 * its values may be combined; the other enums hold one value at a time.
 */
using System;

namespace Hart.Msp1Specific.Commands
{
    public enum TransducerIndex : byte
    {
        Pt1 = 0x00,
        Pt2 = 0x01
    }

    [Flags]
    public enum LcdFlags : byte
    {
        Lcd1Vr = 0x08,
        Pin = 0x04,
        Lock = 0x02,
        Pwr = 0x01
    }

    public enum LcdDisplayDecimalPoint : byte
    {
        XXXXX_ = 0x00,
        X_XXXX = 0x01,
        XX_XXX = 0x02,
        XXX_XX = 0x03,
        XXXX_X = 0x04
    }

    public enum Dv0Sub
    {
        Pt1MinusPt2 = 0x00,
        Pt2MinusPt1 = 0x01
    }
}
