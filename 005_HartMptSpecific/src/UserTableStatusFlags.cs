/*
 * Status byte read from byte 14 of the replies to commands 148 and 149. OK is 0x00, so test for it
 * with ==.
 */
using System;

namespace Hart.MptSpecific
{
    [Flags]
    public enum UserTableStatusFlags : byte
    {
        BadEntryValue = 0x80,
        NotEnoughFreeSpace = 0x40,
        NotForUse = 0x20,
        BadRelations = 0x10,
        BadCrc = 0x08,
        NotMonotonous = 0x04,
        DeleteError = 0x02,
        TheSameRecord = 0x01,
        OK = 0x00
    }
}
