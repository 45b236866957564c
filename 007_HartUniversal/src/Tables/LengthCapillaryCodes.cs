/*
 * Maps one-byte capillary length codes to members whose Description attributes hold the length in
 * metres, written with a decimal comma.
 */
using System.ComponentModel;

namespace Hart.Universal.Tables
{
    public enum LengthCapillaryCodes : byte
    {
        /// <summary>
        /// Code 1 is 0,5 m and code 3 is 1,5 m. From code 4 up, the length in whole metres is the
        /// code minus 2, so code 4 is 2 m and code 27 is 25 m.
        /// </summary>
        [Description("0,5 m")]
        _0_5m = 1,
        [Description("1 m")]
        _1m = 2,
        [Description("1,5 m")]
        _1_5m = 3,
        [Description("2 m")]
        _2m = 4,
        [Description("3 m")]
        _3m = 5,
        [Description("4 m")]
        _4m = 6,
        [Description("5 m")]
        _5m = 7,
        [Description("6 m")]
        _6m = 8,
        [Description("7 m")]
        _7m = 9,
        [Description("8 m")]
        _8m = 10,
        [Description("9 m")]
        _9m = 11,
        [Description("10 m")]
        _10m = 12,
        [Description("11 m")]
        _11m = 13,
        [Description("12 m")]
        _12m = 14,
        [Description("13 m")]
        _13m = 15,
        [Description("14 m")]
        _14m = 16,
        [Description("15 m")]
        _15m = 17,
        [Description("16 m")]
        _16m = 18,
        [Description("17 m")]
        _17m = 19,
        [Description("18 m")]
        _18m = 20,
        [Description("19 m")]
        _19m = 21,
        [Description("20 m")]
        _20m = 22,
        [Description("21 m")]
        _21m = 23,
        [Description("22 m")]
        _22m = 24,
        [Description("23 m")]
        _23m = 25,
        [Description("24 m")]
        _24m = 26,
        [Description("25 m")]
        _25m = 27,
        /// <summary>
        /// Bytes 0 and 28 to 249 have no member and carry no Description.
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
