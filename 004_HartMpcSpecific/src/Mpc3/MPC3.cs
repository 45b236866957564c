/*
 * Gives MPC3 bit layouts for the alarm configuration byte and for the 16-bit status word, one
 * status enum per firmware revision. The same bit can mean different things in the two status
 * enums, so a word must be decoded with the enum for its revision. Description texts give display
 * names for the status bits.
 */
using System;
using System.ComponentModel;

namespace Hart.MpcSpecific.Mpc3
{
    /// <summary>
    /// Bits 7 and 6 and bits 4 to 0 each have a member; bit 5 has none.
    /// </summary>
    [Flags]
    public enum AlarmConfigFlags : byte
    {
        NAMUR_MODE = 1 << 7,
        ALARM_CURRENT_LOW = 1 << 6,
        HART_MODEM_ERROR = 1 << 4,
        OSCILLATOR_ERROR = 1 << 3,
        EEPROM_ERROR = 1 << 2,
        ADC7794_ERROR = 1 << 1,
        ADC7794_DYN_ERROR = 1 << 0
    }

    //MPC3 Rev.0 (manual rev.3)
    [Flags]
    public enum SsModFlags : ushort
    {
        /// <summary>
        /// In this layout bits 4, 5, 7, 9 and 10 have no member.
        /// </summary>
        [Description("RAM test error")] RAM_TEST_ERROR = 1 << 0,
        [Description("Flash CRC error")] FLASH_CRC_ERROR = 1 << 1,
        [Description("Bad CRC in segment INFO")] BAD_CRC_IN_SEGMENT_INFO = 1 << 2,
        [Description("Oscillator fault")] OSCILLATOR_FAULT = 1 << 3,
        [Description("HT430 Init error")] HT430_Error = 1 << 6,
        [Description("AD7787 error")] AD7787_Error = 1 << 8,
        [Description("Primary variable out of limits")] PRIMARY_VARIABLE_OUT_OF_LIMITS = 1 << 11,
        [Description("Secondary variable out of limits")] SECONDARY_VARIABLE_OUT_OF_LIMITS = 1 << 12,
        [Description("Analog output saturated")] ANALOG_OUTPUT_SATURATED = 1 << 13,
        [Description("Output current fixed")] OUTPUT_CURRENT_FIXED = 1 << 14,
        [Description("Hot start occured")] HOT_START_OCCURED = 1 << 15
    }

    //MPC3 Rev.7
    [Flags]
    public enum SsModFlagsRev7 : ushort
    {
        [Description("RAM test error")] RAM_TEST_ERROR = 1 << 0,
        [Description("Flash CRC error")] FLASH_CRC_ERROR = 1 << 1,
        /// <summary>
        /// Bits 2 and 3 get new texts here, and bit 4 and bits 7 to 10 are newly named. Bits 11 to
        /// 15 match SsModFlags.
        /// </summary>
        [Description("EEPROM CRC error")] EEPROM_CRC_ERROR = 1 << 2,
        [Description("Oscillator 3,68Mhz fault")] OSCILLATOR_FAULT = 1 << 3,
        [Description("Oscillator DCO fault")] DCO_Error = 1 << 4,
        [Description("ADS1220 error")] ADS1220_Error = 1 << 7,
        [Description("ADS1220 timeout")] ADS1220_TIMEOUT = 1 << 8,
        [Description("ADS1220 BUFC0 error")] BUFC0_ERROR = 1 << 9,
        [Description("ADS1220 BUFC2 error")] BUFC2_ERROR = 1 << 10,
        [Description("Primary variable out of limits")] PRIMARY_VARIABLE_OUT_OF_LIMITS = 1 << 11,
        [Description("Secondary variable out of limits")] SECONDARY_VARIABLE_OUT_OF_LIMITS = 1 << 12,
        [Description("Analog output saturated")] ANALOG_OUTPUT_SATURATED = 1 << 13,
        [Description("Output current fixed")] OUTPUT_CURRENT_FIXED = 1 << 14,
        /// <summary>
        /// Bits 5 and 6 are the only bits without a member in this layout.
        /// </summary>
        [Description("Hot start occured")] HOT_START_OCCURED = 1 << 15
    }
}
