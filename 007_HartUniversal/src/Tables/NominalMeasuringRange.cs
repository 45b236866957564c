/*
 * Maps one-byte nominal measuring range codes to members whose Description attributes give the
 * lower and upper limit with its unit. The limits live only in the text, not in the numeric code,
 * so code order does not follow range size. Codes 1 to 37 are contiguous, followed by the markers
 * 250 to 253.
 */
using System.ComponentModel;

namespace Hart.Universal.Tables
{
    public enum NominalMeasuringRange : byte
    {
        /// <summary>
        /// Codes 1 to 4 are in Pa, 5 to 20 in kPa and 21 to 28 in MPa. Codes 29 to 32 are absolute
        /// ranges marked ABS, and 33 to 37 are in water column.
        /// </summary>
        [Description("-250 - 250 Pa")]
        Minus250_250Pa = 1,
        [Description("-700 - 700 Pa")]
        Minus700_700Pa = 2,
        [Description("-2500 - 2500 Pa")]
        Minus2500_2500Pa = 3,
        [Description("-0 - 2500 Pa")]
        _0_2500Pa = 4,
        /// <summary>
        /// The same span can appear under two units: code 1 is -250 to 250 Pa and code 5 is -0,25
        /// to 0,25 kPa, which is the same range, so codes are not unique per range.
        /// </summary>
        [Description("-0,25 - 0,25 kPa")]
        Minus0_25_0_25kPa = 5,
        [Description("-0,7 - 0,7 kPa")]
        Minus0_7_0_7kPa = 6,
        [Description("-2,5 - 2,5 kPa")]
        Minus2_5_2_5kPa = 7,
        [Description("0 - 0,25 kPa")]
        _0_0_25kPa = 8,
        [Description("-0,5 - 7 kPa")]
        Minus0_5_7_kPa = 9,
        [Description("-1,5 - 7 kPa")]
        Minus1_5_7_kPa = 10,
        [Description("-10 - 10 kPa")]
        Minus10_10_kPa = 11,
        [Description("-16 - 16 kPa")]
        Minus16_16_kPa = 12,
        [Description("0 - 25 kPa")]
        _0_25_kPa = 13,
        [Description("-50 - 50 kPa")]
        Minus50_50_kPa = 14,
        [Description("-100 - 600 kPa")]
        Minus100_600_kPa = 15,
        [Description("-160 - 200 kPa")]
        Minus160_200_kPa = 16,
        [Description("-160 - 1600 kPa")]
        Minus160_1600_kPa = 17,
        [Description("0 - 100 kPa")]
        _0_100_kPa = 18,
        [Description("0 - 200 kPa")]
        _0_200_kPa = 19,
        [Description("-100 - 150 kPa")]
        Minus100_150_kPa = 20,
        [Description("0 - 0,7 MPa")]
        _0_0_7_MPa = 21,
        [Description("0 - 1,6 MPa")]
        _0_1_6_MPa = 22,
        [Description("0 - 2,5 MPa")]
        _0_2_5_MPa = 23,
        [Description("0 - 7 MPa")]
        _0_7_MPa = 24,
        [Description("0 - 16 MPa")]
        _0_16_MPa = 25,
        [Description("0 - 30 MPa")]
        _0_30_MPa = 26,
        [Description("0 - 60 MPa")]
        _0_60_MPa = 27,
        [Description("0 - 100 MPa")]
        _0_100_MPa = 28,
        [Description("0 - 110 kPa ABS")]
        _0_110_kPa_ABS = 29,
        [Description("0 - 0,7 MPa ABS")]
        _0_0_7_MPa_ABS = 30,
        [Description("0 - 2,5 MPa ABS")]
        _0_2_5_MPa_ABS = 31,
        [Description("0 - 7 MPa ABS")]
        _0_7_MPa_ABS = 32,
        /// <summary>
        /// In codes 33 and 34 the second limit is negative, so the text lists the range from 0
        /// downward.
        /// </summary>
        [Description("0 - -6000 mmH2O")]
        _0_Minus6000_mmH2O = 33,
        [Description("0 - -1600 mmH2O")]
        _0_Minus1600_mmH2O = 34,
        [Description("0 - 1,5 mH2O")]
        _0_1_5_mH2O = 35,
        [Description("0 - 10 mH2O")]
        _0_10_mH2O = 36,
        [Description("0 - 100 mH2O")]
        _0_100_mH2O = 37,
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
