namespace Hart.Universal.Tables
{
    /// <summary>Trim point codes</summary>
    public enum TrimPointCodes : int
    {
        /// <summary>No trim points supported.</summary>
        NoTrimPointsSupported = 0,
        /// <summary>Lower trim point supported.</summary>
        LowerTrimPointSupported = 1,
        /// <summary>Upper trim point supported.</summary>
        UpperTrimPointSupported = 2,
        /// <summary>Lower and upper trim point supported.</summary>
        LowerAndUpperTrimPointSupported = 3,        
    }
}
