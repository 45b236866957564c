/*
 * Byte flags for communication errors, one bit each from 0x40 down to 0x01; no member uses 0x80.
 */
using System;

namespace Hart.Universal.Statuses
{
    [Flags]
    public enum CommunicationsErrorSummaryFlags : byte
    {
        VerticalParityError = 0x40,
        OverrunError = 0x20,
        FramingError = 0x10,
        LongitudalParityError = 0x8,
        Reserved = 0x4,
        BufferOverflow = 0x2,
        Undefined = 0x1
    }
}
