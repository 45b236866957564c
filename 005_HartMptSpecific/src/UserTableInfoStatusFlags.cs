/*
 * Ok is 0x00, so HasFlag(Ok) is true for any value; test for Ok with == instead.
 */
using System;

namespace Hart.MptSpecific
{
    [Flags]
    public enum UserTableInfoStatusFlags : byte
    {
        TooFewPoints = 0x01,
        EmptyTable = 0x02,
        NotMonotonous = 0x04,
        BadCrc = 0x08,
        BadRelations = 0x10,
        Ok = 0x00
    }
}
