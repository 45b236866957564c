/*
 * Maps one-byte flange type codes to members whose Description attributes hold display texts with
 * spaces, slashes and dots that identifiers cannot carry. Codes start at 15 and run without gaps
 * to 55, then jump to the marker codes 250 to 253.
 */
using System.ComponentModel;

namespace Hart.Universal.Tables
{
    public enum FlangeType : byte
    {
        [Description("S-P acc. DIN 2512 Form N")]
        SP_acc_DIN2512FormN = 15,
        [Description("S-P acc. DIN 2526 Form E")]
        SP_acc_DIN2526FormE = 16,
        [Description("S-P acc. ANSI")]
        SP_acc_ANSI = 17,
        [Description("S-Ch acc. DIN 2526 Form B")]
        S_Ch_acc_DIN2526FromB = 18,
        [Description("S-Ch acc. ANSI")]
        S_Ch_acc_ANSI = 19,
        /// <summary>
        /// Codes 20 to 31 come in groups of three, one group per T value (50, 100, 150, 200). Each
        /// group is ordered DIN 2512 Form N, DIN 2526 Form E, ANSI, so 26 is T = 150 by DIN 2512
        /// Form N.
        /// </summary>
        [Description("S-T/T = 50 acc. DIN 2512 Form N")]
        S_T_T_50_acc_DIN2512FormN = 20,
        [Description("S-T/T = 50 acc. DIN 2526 Form E")]
        S_T_T_50_acc_DIN2526FormE = 21,
        [Description("S-T/T = 50 acc. ANSI")]
        S_T_T_50_acc_ANSI = 22,
        [Description("S-T/T = 100 acc. DIN 2512 Form N")]
        S_T_T_100_acc_DIN2512FormN = 23,
        [Description("S-T/T = 100 acc. DIN 2526 Form E")]
        S_T_T_100_acc_DIN2526FormE = 24,
        [Description("S-T/T = 100 acc. ANSI")]
        S_T_T_100_acc_ANSI = 25,
        [Description("S-T/T = 150 acc. DIN 2512 Form N")]
        S_T_T_150_acc_DIN2512FormN = 26,
        [Description("S-T/T = 150 acc. DIN 2526 Form E")]
        S_T_T_150_acc_DIN2526FormE = 27,
        [Description("S-T/T = 150 acc. ANSI")]
        S_T_T_150_acc_ANSI = 28,
        [Description("S-T/T = 200 acc. DIN 2512 Form N")]
        S_T_T_200_acc_DIN2512FormN = 29,
        [Description("S-T/T = 200 acc. DIN 2526 Form E")]
        S_T_T_200_acc_DIN2526FormE = 30,
        [Description("S-T/T = 200 acc. ANSI")]
        S_T_T_200_acc_ANSI = 31,
        [Description("S-TK-P")]
        S_TK_P = 32,
        /// <summary>
        /// Codes 32 and 33 share the text S-TK-P, so the display text alone cannot tell them apart,
        /// and mapping that text back to a code is ambiguous.
        /// </summary>
        [Description("S-TK-P")]
        S_TK_P2 = 33,
        [Description("S-Comp")]
        S_Comp = 34,
        [Description("S-CompCh")]
        S_CompCh = 35,
        [Description("S-Mazut")]
        S_Mazut = 36,
        [Description("S-Clamp")]
        S_Clamp = 37,
        [Description("S-DIN")]
        S_DIN = 38,
        [Description("S-SMS-38")]
        S_SMS_38 = 39,
        [Description("S-SMS-50")]
        S_SMS_50 = 40,
        [Description("S-SMSG-38")]
        S_SMSG_38 = 41,
        [Description("S-SMSG-50")]
        S_SMSG_50 = 42,
        [Description("S-Homogenizer")]
        S_Homogenizer = 43,
        [Description("S-Varivent")]
        S_Varivent = 44,
        [Description("S-Level 25")]
        S_Level_25 = 45,
        [Description("S-Level 50")]
        S_Level_50 = 46,
        [Description("S-DRD")]
        S_DRD = 47,
        [Description("S-CG1")]
        S_CG1 = 48,
        [Description("S-CGS1")]
        S_CGS1 = 49,
        [Description("S-CGS1 1\"")]
        S_CGS1_1 = 50,
        [Description("S-M 48 x 3")]
        S_M48x3 = 51,
        [Description("P-Bitum")]
        P_Bitum = 52,
        [Description("S-RCM 30 x 2")]
        S_RCM30x2 = 53,
        /// <summary>
        /// The comma in 1,5 is a decimal separator written into the literal text itself, so it does
        /// not change with culture formatting.
        /// </summary>
        [Description("S-RCM 30 x 1,5")]
        S_RCM30x1_5 = 54,
        [Description("S-RCG 1")]
        S_RCG1 = 55,
        /// <summary>
        /// Codes 250 to 253 are the same markers used by the other code tables in this namespace.
        /// Bytes 0 to 14 and 56 to 249 have no member.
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
