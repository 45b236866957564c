using System.ComponentModel;

namespace Hart.Universal.Tables
{
    /// <summary>Transfer function code.</summary>
    public enum TransferFunctionCodes : byte
    {
        /// <summary>Linear.</summary>
        [Description("Linear")]
        Linear = 0,
        /// <summary>Square Root.</summary>
        [Description("Square root")]
        SquareRoot = 1,
        /// <summary>Square Root to the Third Power.</summary>
        [Description("Square root (x^3)")]
        SquareRootToTheThirdPowerSup = 2,
        /// <summary>Square Root to the Fifth Power.</summary>
        [Description("Square root (x^5)")]
        SquareRootToTheFifthPowerSup = 3,
        /// <summary>Special Curve.</summary>
        [Description("Special")]
        SpecialCurve = 4,
        /// <summary>Square.</summary>
        [Description("Square")]
        Square = 5,
        /// <summary>Manufacturer specific.</summary>
        [Description("Manufacturer Specific")]
        ManufacturerSpecific = 249,
        /// <summary>Not used.</summary>
        [Description("Not used")]
        NotUsed = 250,
        /// <summary>None.</summary>
        [Description("None")]
        None = 251,
        /// <summary>Unknown.</summary>
        [Description("Unknown")]
        Unknown = 252,
        /// <summary>Special.</summary>
        [Description("Special")]
        Special = 253,
    }
}
