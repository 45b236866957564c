/*
 * Maps one-byte material codes to members with display texts in Description attributes. The listed
 * codes are sparse (2 to 6, 10, 19, 26, 40, 41), plus the markers 250 to 253.
 */
using System.ComponentModel;

namespace Hart.Universal.Tables
{
    public enum MaterialCodes : byte
    {
        [Description("Stainless steel 316")]
        Stainless_steel_316 = 2,
        [Description("Hastelloy c")]
        Hastelloy_c = 3,
        [Description("Monel")]
        Monel = 4,
        [Description("Tantalum")]
        Tantalum = 5,
        [Description("Titanium")]
        Titanium = 6,
        [Description("Teflon")]
        Teflon = 10,
        [Description("Stainless steel 316l sup")]
        Stainless_steel_316l_sup = 19,
        [Description("Nickel")]
        Nickel = 26,
        [Description("Hastelloy c / stainless steel 316")]
        Hastelloy_c_stainless_steel_316 = 40,
        [Description("Hastelloy c / stainless steel 316L")]
        Hastelloy_c_stainless_steel_316L = 41,
        /// <summary>
        /// A byte that falls in a gap, such as 7 or 20, still casts to MaterialCodes but matches no
        /// member, so it has no name or Description.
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
