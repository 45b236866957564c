namespace Hart.Universal.Tables
{
    /// <summary>Squawk control code.</summary>
    public enum SquawkControlCodes : byte
    {
        /// <summary>Squawk off.</summary>
        Off = 0,
        /// <summary>Squawk on.</summary>
        On = 1,        
        /// <summary>Squawk once.</summary>
        Once = 2,
    }
}
