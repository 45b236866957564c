/*
 * Flags for how a collection is accessed; UpdatedContent equals 6, so it also sets the
 * ModifyExistingContent bit.
 */
using System;

namespace SmartDeviceCommunicator.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = ModifyExistingContent | 4,
    }
}
