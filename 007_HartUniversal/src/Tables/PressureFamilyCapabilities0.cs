namespace Hart.Universal.Tables
{
    /// <summary>
    /// The Flags attribute is placed before the summary, so the XML doc comment may not attach to
    /// this type. Each bit flags one capability. The read bits come first, and bits 5 to 7 are the
    /// write capabilities.
    /// </summary>
    [System.Flags]
    /// <summary>Pressure, temperature, differential pressure and static pressure device family capabilities 0</summary>
    public enum PressureFamilyCapabilities0 : byte
    {
        /// <summary>Maximum pressure observations.</summary>
        MaximumPressureObservations = 1 << 0,
        /// <summary>Maximum temperature observations.</summary>
        MaximumTemperatureObservations = 1 << 1,
        /// <summary>Maximum static pressure observations.</summary>
        MaximumStaticPressureObservations = 1 << 2,
        /// <summary>Optional gasket materials.</summary>
        OptionalGasketMaterials = 1 << 3,
        /// <summary>Remote seal information.</summary>
        RemoteSealInformation = 1 << 4,
        /// <summary>Write process connection.</summary>
        WriteProcessConnection = 1 << 5,
        /// <summary>Write optional gasket materials.</summary>
        WriteOptionalGasketMaterials = 1 << 6,
        /// <summary>Write remote seal information.</summary>
        WriteRemoteSealInformation = 1 << 7,
    }
}
