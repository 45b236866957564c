using System;

namespace Hart.Universal.Tables
{
    /// <summary>
    /// Constant is 0x30, both limit bits, and Good is 0xC0, both data bits, so test these fields by
    /// masking with 0x30 or 0xC0 and comparing. HasFlag alone misleads, because a Good value also
    /// passes HasFlag(ProcessDataStatus_Manual_Fixed).
    /// </summary>
    [Flags]
    public enum DeviceVariableStatus : byte
    {
        FamilySpecificStatusBit0 = 0x01,
        FamilySpecificStatusBit1 = 0x02,
        FamilySpecificStatusBit2 = 0x04,
        MoreDeviceVariableStatusAvailable = 0x08,

        LimitStatus_LowLimited = 0x10,
        LimitStatus_HighLimited = 0x20,
        LimitStatus_Constant = 0x30,

        ProcessDataStatus_Good = 0xC0,
        ProcessDataStatus_Manual_Fixed = 0x80,
        ProcessDataStatus_PoorAccuracy = 0x40
    }
}
