/*
 * Sensor type codes carried as byte 3 of commands 145 and 146, each with display text in its
 * Description attribute. Every value is distinct, so a received byte maps to at most one name. A
 * byte that is not listed, such as 0x02, still casts but has no name.
 */
using System.ComponentModel;

namespace Hart.MptSpecific
{
    public enum SensorTypes : byte
    {
        /// <summary>
        /// 0x00 and 0x01 are the only codes here that do not name a particular sensor element.
        /// </summary>
        [Description("No linearisation")] None = 0x00,
        [Description("Linearisation table")] UserTable = 0x01,
        /// <summary>
        /// Codes are not grouped by element: Pt100 alone has 0x66, 0x6C and 0x93, one per standard,
        /// so match on the exact code.
        /// </summary>
        [Description("Pt10 α=0.003850 (IEC 751)")] PT10_3850 = 0x64,
        [Description("Pt10 α=0.003916 (JIS C1604-81)")] PT10_3916 = 0x6A,
        [Description("Pt10 W100=1.3910 (GOST 6651-94)")] PT10_391 = 0x91,
        [Description("Pt50 α=0.003850 (IEC 751)")] PT50_3850 = 0x65,
        [Description("Pt50 α=0.003916 (JIS C1604-81)")] PT50_3916 = 0x6B,
        [Description("Pt50 W100=1.3910 (GOST 6651-94)")] PT50_391 = 0x92,
        [Description("Pt100 α=0.003850 (IEC 751)")] PT100_3850 = 0x66,
        [Description("Pt100 α=0.003916 (JIS C1604-81)")] PT100_3916 = 0x6C,
        [Description("Pt100 W100=1.3910 (GOST 6651-94)")] PT100_391 = 0x93,
        [Description("Pt200 α=0.003850 (IEC 751)")] PT200_3850 = 0x67,
        [Description("Pt500 α=0.003850 (IEC 751)")] PT500_3850 = 0x68,
        [Description("Pt500 W100=1.3910 (GOST 6651-94)")] PT500_391 = 0x94,
        [Description("Pt1000 α=0.003850 (IEC 751)")] PT1000_3850 = 0x69,
        /// <summary>
        /// Codes from 0xF0 upward sit apart from the 0x64 to 0x6C and 0x91 to 0x9B blocks.
        /// </summary>
        [Description("Pt98 α=0.003923 (SAMA RC-4 – 1966)")] PT98_3923 = 0xf0,
        [Description("Ni100 W100=1.617 (PN-83/M-53952)")] Ni100 = 0xF1,
        [Description("Ni100 W100=1.617 (GOST 6651-94)")] Ni100_617G = 0x9B,
        [Description("Cu50 W100=1.426 (GOST 6651-94)")] Cu50_426G = 0x96,
        [Description("Cu50 W100=1.428 (GOST 6651-94)")] Cu50_428 = 0x99,
        [Description("Cu100 W100=1.426 (PN-83/M-53952)")] Cu100 = 0xF2,
        [Description("Cu100 W100=1.426 (GOST 6651-94)")] Cu100_426G = 0x97,
        [Description("Cu100 W100=1.428 (GOST 6651-94)")] Cu100_428 = 0x9A,
        /// <summary>
        /// Thermocouple codes run without gaps from 0x80 to 0x90, plus TC_Lgost at 0xA5.
        /// </summary>
        [Description("TC Type B (IEC 584)")] TC_B = 0x80,
        [Description("TC Type C (ASTM E 988)")] TC_C = 0x81,
        [Description("TC Type D (ASTM E 988)")] TC_D = 0x82,
        [Description("TC Type E (IEC 584")] TC_E = 0x83,
        [Description("TC Type G (ASTM E 988)")] TC_G = 0x84,
        [Description("TC Type J (IEC 584)")] TC_J = 0x85,
        [Description("TC Type K (IEC 584)")] TC_K = 0x86,
        [Description("TC Type N (IEC 584)")] TC_N = 0x87,
        [Description("TC Type R (IEC 584)")] TC_R = 0x88,
        [Description("TC Type S (IEC 584)")] TC_S = 0x89,
        [Description("TC Type T (IEC 584)")] TC_T = 0x8A,
        [Description("TC Type L (DIN 43710)")] TC_L = 0x8B,
        /// <summary>
        /// A second L type code, kept outside the 0x80 block.
        /// </summary>
        [Description("TC Type L (GOST P 8.585-2001)")] TC_Lgost = 0xA5,
        [Description("TC Type U (DIN 43710)")] TC_U = 0x8C,
        [Description("TC Type Pt20/Pt40")] TC_PT20_PT40 = 0x8D,
        [Description("TC Type Ir/Ir40")] TC_Ir_Ir40 = 0x8E,
        [Description("TC Platine1 II")] TC_Platinel = 0x8F,
        [Description("TC Ni/NiMo")] TC_Ni_NiMo = 0x90
    }
}
