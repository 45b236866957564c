/*
 * Maps each one-byte diaphragm seal size code to a member whose Description attribute holds the
 * display text, since identifiers such as _1_1_2 cannot contain quotes, spaces or fractions.
 */
using System.ComponentModel;

namespace Hart.Universal.Tables
{
    public enum DiaphragmSealSize : byte
    {
        [Description("DN25")]
        DN25 = 1,
        [Description("DN40")]
        DN40 = 2,
        [Description("DN50")]
        DN50 = 3,
        [Description("DN65")]
        DN65 = 4,
        [Description("DN80")]
        DN80 = 5,
        [Description("DN100")]
        DN100 = 6,
        [Description("A109")]
        A109 = 7,
        [Description("1\"")]
        _1 = 8,
        [Description("1 1/2\"")]
        _1_1_2 = 9,
        [Description("2\"")]
        _2 = 10,
        [Description("3\"")]
        _3 = 11,
        [Description("phi 50")]
        Phi_50 = 12,
        [Description("phi 75")]
        Phi_75 = 13,
        [Description("phi 100")]
        Phi_100 = 14,
        /// <summary>
        /// Codes 250 to 253 mark not used, reserved, unknown and special. Any byte outside 1 to 14
        /// and 250 to 253 still casts to this enum, but the value has no name or Description.
        /// </summary>
        [Description("Not used")]
        Not_used = 250,
        [Description("Reserved")]
        Reserved = 251,
        [Description("Unknown")]
        Unknown = 252,
        [Description("Special")]
        Special = 253,
    }    
}
