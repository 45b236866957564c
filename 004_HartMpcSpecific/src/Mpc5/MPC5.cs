/*
 * Gives MPC5 bit layouts for the alarm configuration byte, the AIFB modes and the PB, AIB, SS and
 * SB diagnostic words. Each diagnostic word has one enum per firmware revision or SIL variant, and
 * named single-bit constants close the file. Each Flags enum is a mask over a byte or a 16-bit
 * word, with Description texts as display names. The same bit can mean different things in
 * different enums, so a word must be read with the enum that matches its source and revision.
 */
using System;
using System.ComponentModel;

namespace Hart.MpcSpecific.Mpc5
{
    /// <summary>
    /// Every bit of this byte has a member, and bit 0 has two.
    /// </summary>
    [Flags]
    public enum AlarmConfigFlags : byte
    {
        NAMUR_MODE = 1 << 7,
        ALARM_CURRENT_LOW = 1 << 6,
        OUT_OF_RANGE_ERROR = 1 << 5,
        DS33_ERROR = 1 << 4,
        OSCILLATOR_ERROR = 1 << 3,
        EEPROM_ERROR = 1 << 2,
        ADC7794_ERROR = 1 << 1,
        /// <summary>
        /// HART_MODEM_ERROR and ANALOG_OUTPUT_ERROR both equal 1, so testing either name tests the
        /// same bit, and Enum.ToString shows only one of the two names for it.
        /// </summary>
        HART_MODEM_ERROR = 1 << 0,
        ANALOG_OUTPUT_ERROR = 1 << 0
    }

    /// <summary>
    /// This is not a Flags enum: the members take the implicit values 0, 1 and 2 and are meant one
    /// at a time. The names start with an underscore because a C# identifier cannot begin with a
    /// digit.
    /// </summary>
    public enum AIFBModeFlags
    {
        _4_20_mA,
        _4_9_mA,
        _4_24_mA
    }

    //MPC5 Rev.0 (Manual Rev 1.1)
    [Flags]
    public enum AibDiagnosticsFlags : ushort
    {
        /// <summary>
        /// Only bit 0 of this word is defined.
        /// </summary>
        [Description("AI Current Loop Fault")] AI_CURRENT_LOOP_FAULT = 1 << 0
    }

    //MPC5 Rev.0 (Manual Rev 1.1)
    [Flags]
    public enum PbDiagnosticsFlags : ushort
    {
        /// <summary>
        /// Bits 0 to 7 are named and the upper byte has no member.
        /// </summary>
        [Description("LFXT1 fault")] PB_LFXT1_FAULT = 1 << 0,
        [Description("HART fault")] PB_HART_FAULT = 1 << 1,
        [Description("Local loopback (Master) fault")] PB_LOCAL_LOOPBACK_FAULT = 1 << 2,
        [Description("Remote loopback (Slave) fault")] PB_REMOTE_LOOPBACK_FAULT = 1 << 3,
        [Description("Barrier data error")] PB_BARRIER_DATA_ERROR = 1 << 4,
        [Description("ADC not ready")] PB_ADC_NOTREADY = 1 << 5,
        [Description("MSP temp over")] PB_MSP_TEMP_OVER = 1 << 6,
        [Description("MSP temp under")] PB_MSP_TEMP_UNDER = 1 << 7
    }

    //MPC5 Rev.3 (DD Master Generation 2.56, DD Slave Generation 3.10)
    [Flags]
    public enum PbDiagnosticsFlagsRev3 : ushort
    {
        /// <summary>
        /// Only bits 4 to 7 are defined. Here bits 4 and 5 name loopback faults, while in
        /// PbDiagnosticsFlags they mean barrier data error and ADC not ready.
        /// </summary>
        [Description("EEP Loopback Fault")] PB_EEP_LOOPBACK_FAULT = 1 << 4,
        [Description("ADC Loopback Fault")] PB_ADC_LOOPBACK_FAULT = 1 << 5,
        [Description("Przekroczenie temperatury max MSP")] PB_MSP_TEMP_OVER = 1 << 6,
        [Description("Przekroczenie temperatury min MSP")] PB_MSP_TEMP_UNDER = 1 << 7
    }

    //MPC5 Rev.3 (SIL software feature)
    [Flags]
    public enum PbDiagnosticsFlagsSil : ushort
    {
        /// <summary>
        /// Matches PbDiagnosticsFlags except that bit 1 has no member.
        /// </summary>
        [Description("LFXT1 fault")] PB_LFXT1_FAULT = 1 << 0,
        [Description("Local loopback (Master) fault")] PB_LOCAL_LOOPBACK_FAULT = 1 << 2,
        [Description("Remote loopback (Slave) fault")] PB_REMOTE_LOOPBACK_FAULT = 1 << 3,
        [Description("Barrier data error")] PB_BARRIER_DATA_ERROR = 1 << 4,
        [Description("ADC not ready")] PB_ADC_NOTREADY = 1 << 5,
        [Description("MSP temp over")] PB_MSP_TEMP_OVER = 1 << 6,
        [Description("MSP temp under")] PB_MSP_TEMP_UNDER = 1 << 7
    }

    //MPC5 Rev.21 (SIL feature) (DD Master Generation 2.56, DD Slave Generation 3.10)
    [Flags]
    public enum PbDiagnosticsFlagsSil21 : ushort
    {
        [Description("LFXT1 fault")] PB_LFXT1_FAULT = 1 << 0,
        /// <summary>
        /// Bit 1 is named again here with a different meaning from the HART fault in
        /// PbDiagnosticsFlags; bits 0 and 2 to 7 match PbDiagnosticsFlagsSil.
        /// </summary>
        [Description("AVCC VEREF fault")] PB_AVCC_VEREF_FAULT = 1 << 1,
        [Description("Local loopback (Master) fault")] PB_LOCAL_LOOPBACK_FAULT = 1 << 2,
        [Description("Remote loopback (Slave) fault")] PB_REMOTE_LOOPBACK_FAULT = 1 << 3,
        [Description("Barrier data error")] PB_BARRIER_DATA_ERROR = 1 << 4,
        [Description("ADC not ready")] PB_ADC_NOTREADY = 1 << 5,
        [Description("MSP temp over")] PB_MSP_TEMP_OVER = 1 << 6,
        [Description("MSP temp under")] PB_MSP_TEMP_UNDER = 1 << 7
    }

    //MPC5 Rev.0 (Manual Rev 1.1)
    [Flags]
    public enum SSModFlagsRev3 : ushort
    {
        /// <summary>
        /// Bits 0 to 14 are named, and bit 15 has no member.
        /// </summary>
        [Description("RAM test error")] RAM_TEST_ERROR = 1 << 0,
        [Description("Flash CRC error")] FLASH_CRC_ERROR = 1 << 1,
        [Description("Bad CRC in segment INFO")] BAD_CRC_IN_SEGMENT_INFO = 1 << 2,
        [Description("Oscillator fault")] OSCILLATOR_FAULT = 1 << 3,
        [Description("Current loop error")] CURRENT_LOOP_ERROR = 1 << 4,
        [Description("EEP loopback fault")] EEP_LOOPBACK_FAULT = 1 << 5,
        [Description("ADC loopback fault")] ADC_LOOPBACK_FAULT = 1 << 6,
        [Description("ADC not responded")] ADC_NOT_RESPONDED = 1 << 7,
        [Description("Sensor failure")] SENSOR_FAILURE = 1 << 8,
        [Description("Sensor not connected")] SENSOR_NOT_CONNECTED = 1 << 9,
        [Description("Primary variable not valid")] PRIMARY_VARIABLE_NOT_VALID = 1 << 10,
        [Description("Primary variable out of limits")] PRIMARY_VARIABLE_OUT_OF_LIMITS = 1 << 11,
        [Description("Secondary variable out of limits")] SECONDARY_VARIABLE_OUT_OF_LIMITS = 1 << 12,
        [Description("Analog output saturated")] ANALOG_OUTPUT_SATURATED = 1 << 13,
        [Description("Output current fixed")] OUTPUT_CURRENT_FIXED = 1 << 14
    }

    //MPC5 Rev.23 (SIL feature)
    [Flags]
    public enum SSModFlagsSil : ushort
    {
        [Description("RAM test error")] RAM_TEST_ERROR = 1 << 0,
        [Description("Flash CRC error")] FLASH_CRC_ERROR = 1 << 1,
        [Description("Bad CRC in segment INFO")] BAD_CRC_IN_SEGMENT_INFO = 1 << 2,
        [Description("Oscillator fault")] OSCILLATOR_FAULT = 1 << 3,
        [Description("Current loop 4-20 mA error")] CURRENT_LOOP_ERROR = 1 << 4,
        /// <summary>
        /// Bits 5 to 9 differ from SSModFlagsRev3: they name loopback, barrier and ADC channel
        /// faults instead of EEP and ADC loopback and sensor faults. Bits 0 to 4 and 10 to 14 keep
        /// their meaning, and bit 15 again has no member.
        /// </summary>
        [Description("Local loopback fault")] PB_LOCAL_LOOPBACK_FAULT = 1 << 5,
        [Description("Remote loopback fault")] PB_REMOTE_LOOPBACK_FAULT = 1 << 6,
        [Description("Barrier data error")] PB_BARRIER_DATA_ERROR = 1 << 7,
        [Description("ADC Ch0 fault")] ADC_CH0_FAULT = 1 << 8,
        [Description("ADC Ch1 fault")] ADC_CH1_FAULT = 1 << 9,
        [Description("Primary variable not valid")] PRIMARY_VARIABLE_NOT_VALID = 1 << 10,
        [Description("Primary variable out of limits")] PRIMARY_VARIABLE_OUT_OF_LIMITS = 1 << 11,
        [Description("Secondary variable out of limits")] SECONDARY_VARIABLE_OUT_OF_LIMITS = 1 << 12,
        [Description("Analog output saturated")] ANALOG_OUTPUT_SATURATED = 1 << 13,
        [Description("Output current fixed")] OUTPUT_CURRENT_FIXED = 1 << 14
    }

    //MPC5 Rev.0 (Manual Rev 1.0)
    [Flags]
    public enum SbDiagnosticsFlags : ushort
    {
        /// <summary>
        /// Bits 0 to 9 and bit 15 are named, and bits 10 to 14 have no member.
        /// </summary>
        [Description("AVDD status error (NOREF+ERR @AVDD)")] SB_AVDD_STATUS_ERROR = 1 << 0,
        [Description("Temp status error (NOREF+ERR @TEMP)")] SB_TEMP_STATUS_ERROR = 1 << 1,
        [Description("AIN1 status error (NOREF+ERR @AIN1)")] SB_AIN1_STATUS_ERROR = 1 << 2,
        [Description("AIN2 status error (NOREF+ERR @AIN2)")] SB_AIN2_STATUS_ERROR = 1 << 3,
        [Description("AIN3 status error (NOREF+ERR @AIN3)")] SB_AIN3_STATUS_ERROR = 1 << 4,
        [Description("ADC didn't respond (timeout)")] SB_ADC_NOT_RESPONDED = 1 << 5,
        [Description("ADC Temp over")] SB_ADC_TEMP_OVER = 1 << 6,
        [Description("ADC Temp under")] SB_ADC_TEMP_UNDER = 1 << 7,
        [Description("Head Temp over")] SB_HEAD_TEMP_OVER = 1 << 8,
        [Description("Head Temp under")] SB_HEAD_TEMP_UNDER = 1 << 9,
        [Description("ADC HwRev not valid")] SB_HWREV_NOT_VAILID = 1 << 15
    }

    /// <summary>
    /// Single-bit masks for a 16-bit word. BITn equals 1 &lt;&lt; n, with hex digits A to F for
    /// bits 10 to 15: for example BITA = 0x0400 = 1 &lt;&lt; 10 and BITF = 0x8000 = 1 &lt;&lt; 15.
    /// </summary>
    public static class DefinitionsOfBitNames
    {
        /// <summary>
        /// Being ushort constants, these masks combine with the ushort flag enums above after a
        /// cast.
        /// </summary>
        public const ushort BIT0 = 0x0001;
        public const ushort BIT1 = 0x0002;
        public const ushort BIT2 = 0x0004;
        public const ushort BIT3 = 0x0008;
        public const ushort BIT4 = 0x0010;
        public const ushort BIT5 = 0x0020;
        public const ushort BIT6 = 0x0040;
        public const ushort BIT7 = 0x0080;
        public const ushort BIT8 = 0x0100;
        public const ushort BIT9 = 0x0200;
        public const ushort BITA = 0x0400;
        public const ushort BITB = 0x0800;
        public const ushort BITC = 0x1000;
        public const ushort BITD = 0x2000;
        public const ushort BITE = 0x4000;
        public const ushort BITF = 0x8000;
    }
}
