namespace Hart.Universal.Tables
{
    /// <summary>Manufacturer of expanded device code.</summary>
    public enum ExpandedDeviceTypeCodes : ushort
    {
        // Vendor
        /// <summary>Li-24 (Brasatra).</summary>
        Li_24 = 0xBC7A,        
        /// <summary>APC-2000ALW (Brasatra).</summary>
        APC_2000ALW = 0xBC7B,
    }
}
