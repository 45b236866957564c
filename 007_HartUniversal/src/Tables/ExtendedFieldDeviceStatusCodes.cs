namespace Hart.Universal.Tables
{
    /// <summary>Extended field device status codes</summary>
    public enum ExtendedFieldDeviceStatusCodes : int
    {
        /// <summary>Undefined.</summary>
        Undefined = 0,
        /// <summary>Maintenance required.</summary>
        MaintenanceRequired = 1 << 0,
        /// <summary>Device variable alert.</summary>
        DeviceVariableAlert = 1 << 1,
        /// <summary>Critical power failure.</summary>
        CriticalPowerFailure= 1 << 2,
        /// <summary>Failure.</summary>
        Failure = 1 << 3,
        /// <summary>Out of specification.</summary>
        OutOfSpecification = 1 << 4,
        /// <summary>Function check.</summary>
        FunctionCheck = 1 << 5,        
    }
}
