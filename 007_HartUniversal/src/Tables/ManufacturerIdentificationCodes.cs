namespace Hart.Universal.Tables
{
    /// <summary>Manufacturer.</summary>
    public enum ManufacturerIdentificationCodes : int
    {
        /// <summary>Brasatra.</summary>
        Brasatra = 0xBC
    }
}
