namespace Hart.Universal.Tables
{
    /// <summary>Physical signaling code.</summary>
    public enum PhysicalSignalingCodes : int
    {
        /// <summary>Bell 202 Current.</summary>
        Bell_202_Current = 0,
        /// <summary>Bell 202 Voltage.</summary>
        Bell_202_Voltage = 1,
        /// <summary>RS-485.</summary>
        RS_485 = 2,
        /// <summary>RS-232.</summary>
        RS_232 = 3,
        /// <summary>Wireless.</summary>
        Wireless = 4,
        /// <summary>Special.</summary>
        Special = 6,
    }
}
