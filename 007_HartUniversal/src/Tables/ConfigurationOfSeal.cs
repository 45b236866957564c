/*
 * Seal configuration codes with a Description attribute on each member for display text. Values 1
 * to 5 name configurations, and 250 to 253 mark not used, reserved, unknown and special.
 */
using System.ComponentModel;

namespace Hart.Universal.Tables
{
    public enum ConfigurationOfSeal
    {
        [Description("H")] H = 1,
        [Description("L")] L = 2,
        [Description("H L remote seal")] H_L_remote_seal = 3,
        [Description("H remote seal L")] H_remote_seal_L = 4,
        [Description("H remote_seal L remote seal")] H_remote_seal_L_remote_seal = 5,
        [Description("Not used")] Not_used = 250,
        [Description("Reserved")] Reserved = 251,
        [Description("Unknown")] Unknown = 252,
        [Description("Special")] Special = 253
    }
}
