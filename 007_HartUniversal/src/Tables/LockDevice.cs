namespace Hart.Universal.Tables
{
    /// <summary>Data link layermem protection write protect codes</summary>
    public enum LockDeviceCodes : byte
    {
        /// <summary>Device is not locked.</summary>
        Unlock = 0,
        /// <summary>Device locked temporary (until communication power off).</summary>
        Temporary = 1,
        /// <summary>Device locked permanent.</summary>
        Permanent = 2,
        /// <summary>All device locking types lock</summary>
        All = 3,
    }

    /// <summary>
    /// The Flags attribute is placed before the summary, so the XML doc comment may not attach to
    /// this type. The bits describe the lock state and can be combined, so 0x03 means locked and
    /// permanent. No member is named for zero.
    /// </summary>
    [System.Flags]
    /// <summary>Device mode bitmask</summary>
    public enum LockDeviceStatus : byte
    {
        /// <summary>Device is locked</summary>
        Locked = 1 << 0,
        /// <summary>Lock is permanent</summary>
        Permanent = 1 << 1,
        /// <summary>Locked bu Primary Master</summary>
        LockedByPrimaryMaster = 1 << 2,
        /// <summary>Configuration is locked (lock state cannot be altered)</summary>
        ConfigurationLocked = 1 << 3,
        /// <summary>Locked by Gateway</summary>
        LockedByGateway = 1 << 4
    }
}
