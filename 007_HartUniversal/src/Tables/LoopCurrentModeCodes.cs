namespace Hart.Universal.Tables
{
    /// <summary>Slow updacte rate loop current mode.</summary>
    public enum LoopCurrentModeCodes : int
    {
        /// <summary>Loop current disabled.</summary>
        Disabled = 0,
        /// <summary>Loop current enabled.</summary>
        Enabled = 1,        
    }
}
