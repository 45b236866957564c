/*
 * Maps one-byte O-ring material codes to members with display texts in Description attributes. The
 * listed codes are 10 and 12 to 15, plus the markers 250 to 253.
 */
using System.ComponentModel;

namespace Hart.Universal.Tables
{
    public enum ORingMaterial : byte
    {
        [Description("PTFE")]
        PTFE = 10,
        [Description("NBR")]
        NBR = 12,
        [Description("EPDM")]
        EPDM = 13,
        [Description("Silicon")]
        Silicon = 14,
        [Description("FPM")]
        FPM = 15,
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
