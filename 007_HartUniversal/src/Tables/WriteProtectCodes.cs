namespace Hart.Universal.Tables
{
    /// <summary>Write protect codes</summary>
    public enum WriteProtectCodes : byte
    {
        /// <summary>No.</summary>
        No = 0,
        /// <summary>Yes.</summary>
        Yes = 1,
        /// <summary>Not used</summary>
        NotUsed = 250,
        /// <summary>None</summary>
        None = 251,
        /// <summary>Unknown</summary>
        Unknown = 252,
        /// <summary>Special</summary>
        Special = 253,
    }
}
