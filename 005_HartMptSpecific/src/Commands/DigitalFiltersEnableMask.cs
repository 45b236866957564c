/*
 * Flags sent as the single data byte of commands 214 and 215.
 */
using System;

namespace Hart.MptSpecific.Commands
{
    [Flags]
    public enum DigitalFiltersEnableMask : byte
    {
        BurnOutFilterEnabled = 0x40,
        ThresholdFilterEnabled = 0x80,
    }
}
