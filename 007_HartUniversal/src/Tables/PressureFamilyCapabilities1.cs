namespace Hart.Universal.Tables
{
    /// <summary>
    /// All eight bits are named Reserved, so a value read into this type shows only which bits were
    /// set, with no meaning assigned to them.
    /// </summary>
    [System.Flags]
    /// <summary>Pressure, temperature, differential pressure and static pressure device family capabilities 1</summary>
    public enum PressureFamilyCapabilities1 : byte
    {
        /// <summary>Reserved 1</summary>
        Reserved1 = 1 << 0,
        /// <summary>Reserved 2</summary>
        Reserved2 = 1 << 1,
        /// <summary>Reserved 3</summary>
        Reserved3 = 1 << 2,
        /// <summary>Reserved 4</summary>
        Reserved4 = 1 << 3,
        /// <summary>Reserved 5</summary>
        Reserved5 = 1 << 4,
        /// <summary>Reserved 6</summary>
        Reserved6 = 1 << 5,
        /// <summary>Reserved 7</summary>
        Reserved7 = 1 << 6,
        /// <summary>Reserved 8</summary>
        Reserved8 = 1 << 7,
    }
}
