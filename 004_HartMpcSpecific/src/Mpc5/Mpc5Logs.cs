using System;
using System.ComponentModel;

namespace Hart.MpcSpecific.Mpc5
{
    /// <summary>
    /// Device Specific status flags for Rev 3
    /// </summary>
    [Flags]
    public enum TbDiagnosticsFlags : ushort
    {
        /// <summary>
        /// Value in range
        /// </summary>
        [Description("OK")]
        OK = 0x0000,
    }

    /// <summary>
    /// Device Specific status flags for Rev 3
    /// </summary>
    [Flags]
    public enum TbDiagnosticsFlags37 : ushort
    {
        /// <summary>
        /// Primary variable is under range limit value
        /// </summary>
        [Description("PV under Range Limit Value")]
        PV_UNDER_RLV = 0x0001,

        /// <summary>
        /// Primary variable is over range limit value
        /// </summary>
        [Description("PV over Range Limit Value")]
        PV_OVER_RLV = 0x0002
    }

    /// <summary>
    /// Device Specific status flags for Sil21
    /// </summary>
    [Flags]
    public enum TbDiagnosticsFlagsSil21 : ushort
    {
        /// <summary>
        /// Primary variable is over range
        /// </summary>
        [Description("PV over range")]
        PV_OVERRANGE = 0x0001,

        /// <summary>
        /// Primary variable is under range
        /// </summary>
        [Description("PV under range")]
        PV_UNDERRANGE = 0x0002,

        /// <summary>
        /// Primary variable is high limited
        /// </summary>
        [Description("PV high limited")]
        PV_HIGH_LIMITED = 0x0004,

        /// <summary>
        /// Primary variable is low limited
        /// </summary>
        [Description("PV low limited")]
        PV_LOW_LIMITED = 0x0008
    }

    /// <summary>
    /// Device Specific status flags for Sil22
    /// </summary>
    [Flags]
    public enum TbDiagnosticsFlagsSil22 : ushort
    {
        /// <summary>
        /// Primary variable is over range
        /// </summary>
        [Description("PV over range")]
        PV_OVERRANGE = 0x0001,

        /// <summary>
        /// Primary variable is under range
        /// </summary>
        [Description("PV under range")]
        PV_UNDERRANGE = 0x0002,

        /// <summary>
        /// Primary variable is high limited
        /// </summary>
        [Description("PV high limited")]
        PV_HIGH_LIMITED = 0x0004,

        /// <summary>
        /// Primary variable is low limited
        /// </summary>
        [Description("PV low limited")]
        PV_LOW_LIMITED = 0x0008,

        /// <summary>
        /// Attempt to access invalid memory range
        /// </summary>
        [Description("Access violation")]
        ACCESS_VIOL = 0x0010
    }

    /// <summary>
    /// Device Specific status flags for Softbox
    /// </summary>
    [Flags]
    public enum SbDiagnosticsFlagsRev3 : ushort
    {
        /// <summary>
        /// AVDD is in error range according with the reference from ADC
        /// </summary>
        [Description("AVDD status error (NOREF+ERR @AVDD)")]
        SB_AVDD_STATUS_ERROR = 0x0001,

        /// <summary>
        /// Temperature is in error range according with the reference from ADC
        /// </summary>
        [Description("Temp status error (NOREF+ERR @TEMP)")]
        SB_TEMP_STATUS_ERROR = 0x0002,

        /// <summary>
        /// AIN1 (PV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN1 status error (NOREF+ERR @AIN1)")]
        SB_AIN1_STATUS_ERROR = 0x0004,

        /// <summary>
        /// AIN2 (SV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN2 status error (NOREF+ERR @AIN2)")]
        SB_AIN2_STATUS_ERROR = 0x0008,

        /// <summary>
        /// ADC didn't response (Timeout)
        /// </summary>
        [Description("ADC didn't respond (timeout)")]
        SB_ADC_NOT_RESPONDED =0x0020,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("ADC Temp over")]
        SB_ADC_TEMP_OVER= 0x0040,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("ADC Temp under")]
        SB_ADC_TEMP_UNDER = 0x0080,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("Head Temp over")]
        SB_HEAD_TEMP_OVER = 0x0100,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("Head Temp under")]
        SB_HEAD_TEMP_UNDER = 0x0200,

        /// <summary>
        /// AVDD voltage is cover the defined range of 3.0V dc
        /// </summary>
        [Description("AVDD voltage fault")]
        SB_AVDD_VOLTAGE_FAULT = 0x0400,

        /// <summary>
        /// On ADC was detected an invalid version (it means, not confoming with respect the ad-board version specified for the device)
        /// </summary>
        [Description("ADC HwRev not valid")]
        SB_HWREV_NOT_VAILID = 0x8000,
    }

    /// <summary>
    /// Device Specific status flags for Softbox
    /// </summary>
    [Flags]
    public enum SbDiagnosticsFlagsRev37 : ushort
    {
        /// <summary>
        /// AVDD is in error range according with the reference from ADC
        /// </summary>
        [Description("AVDD status error (NOREF+ERR @AVDD)")]
        SB_AVDD_STATUS_ERROR = 0x0001,

        /// <summary>
        /// Temperature is in error range according with the reference from ADC
        /// </summary>
        [Description("Temp status error (NOREF+ERR @TEMP)")]
        SB_TEMP_STATUS_ERROR = 0x0002,

        /// <summary>
        /// AIN1 (PV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN1 status error (NOREF+ERR @AIN1)")]
        SB_AIN1_STATUS_ERROR = 0x0004,

        /// <summary>
        /// AIN2 (SV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN2 status error (NOREF+ERR @AIN2)")]
        SB_AIN2_STATUS_ERROR = 0x0008,

        /// <summary>
        /// ADC didn't response (Timeout)
        /// </summary>
        [Description("ADC didn't respond (timeout)")]
        SB_ADC_NOT_RESPONDED = 0x0020,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("ADC Temp over")]
        SB_ADC_TEMP_OVER = 0x0040,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("ADC Temp under")]
        SB_ADC_TEMP_UNDER = 0x0080,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("Head Temp over")]
        SB_HEAD_TEMP_OVER = 0x0100,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("Head Temp under")]
        SB_HEAD_TEMP_UNDER = 0x0200,

        /// <summary>
        /// AVDD voltage is cover the defined range of 3.0V dc
        /// </summary>
        [Description("AVDD voltage fault")]
        SB_AVDD_VOLTAGE_FAULT = 0x0400,

        /// <summary>
        /// The transmitter detects an under processing operation
        /// </summary>
        [Description("PV Low limited")]
        SB_PV_LOW_LIMITED = 0x800,

        /// <summary>
        /// The transmitter detects an upper processing operation
        /// </summary>
        [Description("PV High limited")]
        SB_PV_HIGH_LIMITED = 0x1000,

        /// <summary>
        /// On ADC was detected an invalid version (it means, not confoming with respect the ad-board version specified for the device)
        /// </summary>
        [Description("ADC HwRev not valid")]
        SB_HWREV_NOT_VAILID = 0x8000,
    }

    /// <summary>
    /// Device Specific status flags for Softbox
    /// </summary>
    [Flags]
    public enum SbDiagnosticsFlagsSil : ushort
    {
        /// <summary>
        /// AVDD is in error range according with the reference from ADC
        /// </summary>
        [Description("AVDD status error (NOREF+ERR @AVDD)")]
        SB_AVDD_STATUS_ERROR = 0x0001,

        /// <summary>
        /// Temperature is in error range according with the reference from ADC
        /// </summary>
        [Description("Temp status error (NOREF+ERR @TEMP)")]
        SB_TEMP_STATUS_ERROR = 0x0002,

        /// <summary>
        /// AIN1 (PV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN1 status error (NOREF+ERR @AIN1)")]
        SB_AIN1_STATUS_ERROR = 0x0004,

        /// <summary>
        /// AIN2 (SV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN2 status error (NOREF+ERR @AIN2)")]
        SB_AIN2_STATUS_ERROR = 0x0008,

        /// <summary>
        /// AIN3 (TV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN3 status error (NOREF+ERR @AIN3)")]
        SB_AIN3_STATUS_ERROR = 0x0010,

        /// <summary>
        /// ADC didn't response (Timeout)
        /// </summary>
        [Description("ADC didn't respond (timeout)")]
        SB_ADC_NOT_RESPONDED = 0x0020,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("ADC Temp over")]
        SB_ADC_TEMP_OVER = 0x0040,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("ADC Temp under")]
        SB_ADC_TEMP_UNDER = 0x0080,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("Head Temp over")]
        SB_HEAD_TEMP_OVER = 0x0100,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("Head Temp under")]
        SB_HEAD_TEMP_UNDER = 0x0200,

        /// <summary>
        /// AVDD voltage is cover the defined range of 3.0V dc
        /// </summary>
        [Description("AVDD voltage fault")]
        SB_AVDD_VOLTAGE_FAULT = 0x0400,
    }

    /// <summary>
    /// Device Specific status flags for Softbox
    /// </summary>
    [Flags]
    public enum SbDiagnosticsFlagsSil21 : ushort
    {
        /// <summary>
        /// AVDD is in error range according with the reference from ADC
        /// </summary>
        [Description("AVDD status error (NOREF+ERR @AVDD)")]
        SB_AVDD_STATUS_ERROR = 0x0001,

        /// <summary>
        /// Temperature is in error range according with the reference from ADC
        /// </summary>
        [Description("Temp status error (NOREF+ERR @TEMP)")]
        SB_TEMP_STATUS_ERROR = 0x0002,

        /// <summary>
        /// AIN1 (PV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN1 status error (NOREF+ERR @AIN1)")]
        SB_AIN1_STATUS_ERROR = 0x0004,

        /// <summary>
        /// AIN2 (SV) is in error range according with the reference from ADC
        /// </summary>
        [Description("AIN2 status error (NOREF+ERR @AIN2)")]
        SB_AIN2_STATUS_ERROR = 0x0008,

        /// <summary>
        /// Configuration for ADC failed
        /// </summary>
        [Description("ADC config error")]
        SB_ADC_CONFIG_ERROR = 0x0010,

        /// <summary>
        /// ADC didn't response (Timeout)
        /// </summary>
        [Description("ADC didn't respond (timeout)")]
        SB_ADC_NOT_RESPONDED = 0x0020,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("ADC Temp over")]
        SB_ADC_TEMP_OVER = 0x0040,

        /// <summary>
        /// ADC temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("ADC Temp under")]
        SB_ADC_TEMP_UNDER = 0x0080,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (over)
        /// </summary>
        [Description("Head Temp over")]
        SB_HEAD_TEMP_OVER = 0x0100,

        /// <summary>
        /// Head temperature is cover the limit respecto of reference (under)
        /// </summary>
        [Description("Head Temp under")]
        SB_HEAD_TEMP_UNDER = 0x0200,

        /// <summary>
        /// AVDD voltage is cover the defined range of 3.0V dc
        /// </summary>
        [Description("AVDD voltage fault")]
        SB_AVDD_VOLTAGE_FAULT = 0x0400,

        /// <summary>
        /// BUFC4 input read error is marked on the ADC
        /// </summary>
        [Description("BUFC4 read error")]
        SB_AIN4_STATUS_ERROR = 0x0800,

        /// <summary>
        /// Reference resistor delta min signed read error is marked on the ADC
        /// </summary>
        [Description("Rref under spec error")]
        SB_RREF_UNDER_SPEC = 0x1000,

        /// <summary>
        /// Error for a consecutive temperature of the sensor for 10° C or more
        /// </summary>
        [Description("Sensor consecutive temp 10°C exceed")]
        SB_SENSOR_TEMP_10C = 0x2000,

        /// <summary>
        /// The transmitter is operating on an unrecognized unit revision
        /// </summary>
        [Description("AD board revision is not valid")]
        SB_HWREV_NOT_VALID = 0x8000,
    }

    /// <summary>
    /// Device Specific status flags Legacy
    /// </summary>
    [Flags]
    public enum SsModFlags : ushort
    {
        /// <summary>
        /// RAM test error from the self-test
        /// </summary>
        [Description("RAM test error")]
        RAM_TEST_ERROR = 0x0001,

        /// <summary>
        /// Flash CRC error from the self-test
        /// </summary>
        [Description("Flash CRC error")]
        FLASH_CRC_ERROR = 0x0002,

        /// <summary>
        /// Flash CRC error for a segment with calibration data
        /// </summary>
        [Description("Bad CRC in segment INFO")]
        BAD_CRC_IN_SEGMENT_INFO = 0x0004,

        /// <summary>
        /// Detected problems with CPU oscillators
        /// </summary>
        [Description("Oscillator fault")]
        OSCILLATOR_FAULT = 0x0008,

        /// <summary>
        /// HT430 did not respond during startup
        /// </summary>
        [Description("HT430 init error")]
        HT430_INIT_ERROR = 0x0010,

        /// <summary>
        /// No valid response from the master ADC
        /// </summary>
        [Description("ADC interface Master error")]
        ADC_INTERFACE_MASTER_ERROR = 0x0020,

        /// <summary>
        /// No valid response from the slave ADC
        /// </summary>
        [Description("ADC interface Slave error")]
        ADC_INTERFACE_SLAVE_ERROR = 0x0040,

        /// <summary>
        /// No response from the ADCs
        /// </summary>
        [Description("ADC didn't respond")]
        ADC_NOT_RESPONDED = 0x0080,

        /// <summary>
        /// Configuration failed on the ADCs
        /// </summary>
        [Description("Sensor failure")]
        SENSOR_FAILURE = 0x0100,

        /// <summary>
        /// Sensor is not connected
        /// </summary>
        [Description("Sensor not connected")]
        SENSOR_NOT_CONNECTED = 0x0200,

        /// <summary>
        /// PV has not been updated recently
        /// </summary>
        [Description("Primary variable not valid")]
        PRIMARY_VARIABLE_NOT_VALID = 0x0400,

        /// <summary>
        /// PV is outside the sensor range
        /// </summary>
        [Description("Primary variable out of limits")]
        PRIMARY_VARIABLE_OUT_OF_LIMITS = 0x0800,

        /// <summary>
        /// SV is outside the sensor range
        /// </summary>
        [Description("Secondary variable out of limits")]
        SECONDARY_VARIABLE_OUT_OF_LIMITS = 0x1000,

        /// <summary>
        /// Analog output is saturated (outside 3.2 - 4.8 mA)
        /// </summary>
        [Description("Analog output saturated")]
        ANALOG_OUTPUT_SATURATED = 0x2000,

        /// <summary>
        /// Analog output held constant
        /// </summary>
        [Description("Output current fixed")]
        OUTPUT_CURRENT_FIXED = 0x4000,

        /// <summary>
        /// A Hot start occured
        /// </summary>
        [Description("Hot start occured")]
        HOT_START_OCCURED = 0x8000,
    }

    /// <summary>
    /// Status word for Sil21 devices in which each member is one bit of a 16-bit ushort, so
    /// combined faults arrive as the OR of their values. Because of [Flags], a word of 0x2400
    /// formats as "PRIMARY_VARIABLE_NOT_VALID, ANALOG_OUTPUT_SATURATED". The top bit 0x8000 has no
    /// member here, so a word with it set formats partly or wholly as a number. No member is
    /// defined for zero, so an all-clear word formats as "0" rather than a name. The Description
    /// text is what gets shown to users, so it may differ from the member name: PROGRAM_CRC_FAULT
    /// reads "Program CRC error" and LFXT1_FAULT reads "Oscillator fault". Bits 0x0400 through
    /// 0x4000 have the same values and meanings as in SsModFlags, so code that tests those bits
    /// reads the same across both words. The lower bits have different meanings in each enum, so a
    /// raw value has to be decoded with the enum that matches the device. Never cast it to the
    /// other enum. The saturation limits here are 3.8 to 20.5 mA, which are not the limits given in
    /// SsModFlags.
    /// </summary>
    [Flags]
    public enum SsModFlagsSil21 : ushort
    {
        /// <summary>
        /// Internal RAM fault
        /// </summary>
        [Description("RAM test error")]
        RAM_FAULT = 0x0001,

        /// <summary>
        /// Program CRC fault
        /// </summary>
        [Description("Program CRC error")]
        PROGRAM_CRC_FAULT = 0x0002,

        /// <summary>
        /// Flash CRC fault for a configuration segment
        /// </summary>
        [Description("Flash CRC error")]
        FLASH_CRC_FAULT= 0x0004,

        /// <summary>
        /// External 32 kHz oscillator fault
        /// </summary>
        [Description("Oscillator fault")]
        LFXT1_FAULT = 0x0008,

        /// <summary>
        /// Current loop fault
        /// </summary>
        [Description("Current loop 4-20 mA error")]
        CURRENT_LOOP_ERROR = 0x0010,

        /// <summary>
        /// Output Current varies from the absolute value protecting the serial port from loopback
        /// </summary>
        [Description("Local loopback fault")]
        PB_LOCAL_LOOPBACK_FAULT = 0x0020,

        /// <summary>
        /// Data uncorrectably corrupted by the remote serial port
        /// </summary>
        [Description("Remote loopback fault")]
        PB_REMOTE_LOOPBACK_FAULT = 0x0040,

        /// <summary>
        /// Device Version (Hardware Rev & Sercert Barrier Model) is mismatched
        /// </summary>
        [Description("Barrier data error")]
        PB_BARRIER_DATA_ERROR = 0x0080,

        /// <summary>
        /// Fault detected on the A/D channel in single mode
        /// </summary>
        [Description("ADC Ch0 fault")]
        ADC_CH0_FAULT = 0x0100,

        /// <summary>
        /// AVCC/VEREF/VREF check fault
        /// </summary>
        [Description("Internal power supply fault")]
        AVCC_VEREF_FAULT = 0x0200,

        /// <summary>
        /// PV has not been updated recently
        /// </summary>
        [Description("Primary variable not valid")]
        PRIMARY_VARIABLE_NOT_VALID = 0x0400,

        /// <summary>
        /// PV is outside the sensor range
        /// </summary>
        [Description("Primary variable out of limits")]
        PRIMARY_VARIABLE_OUT_OF_LIMITS = 0x0800,

        /// <summary>
        /// SV is outside the sensor range
        /// </summary>
        [Description("Secondary variable out of limits")]
        SECONDARY_VARIABLE_OUT_OF_LIMITS = 0x1000,

        /// <summary>
        /// Analog output is saturated (outside 3.8 - 20.5 mA)
        /// </summary>
        [Description("Analog output saturated")]
        ANALOG_OUTPUT_SATURATED = 0x2000,

        /// <summary>
        /// Analog output held constant
        /// </summary>
        [Description("Output current fixed")]
        OUTPUT_CURRENT_FIXED = 0x4000,
    }

    /// <summary>
    /// Status word for Sil22 devices. It is laid out differently from the Sil21 and legacy words:
    /// bits 0x0001 through 0x0100 are a new set of fault classes, and bits 0x0200, 0x0400, 0x0800,
    /// 0x1000 and 0x8000 have no member. Only ANALOG_OUTPUT_SATURATED (0x2000) and
    /// OUTPUT_CURRENT_FIXED (0x4000) keep the same bit positions as the older words. The value
    /// 0x0080 means "PV out of limits" here, but it is an ADC fault in the legacy word and a
    /// barrier data error in Sil21, so a raw value must be decoded with the enum that matches the
    /// device. With [Flags], a word such as 0x2081 formats as "SECURITY_VIOLATION, PV_OUTOFLIM,
    /// ANALOG_OUTPUT_SATURATED". A word with any of the unassigned bits set formats partly or
    /// wholly as a number, and a word of zero formats as "0" because no member is defined for it.
    /// The Description strings are the text shown to users. Keep each value a single bit so that
    /// combined values still split into their names.
    /// </summary>
    [Flags]
    public enum SsModFlagsSil22 : ushort
    {
        /// <summary>
        /// A fault was detected by the security Monitor
        /// </summary>
        [Description("Security violation")]
        SECURITY_VIOLATION = 0x0001,

        /// <summary>
        /// A fault was detected with the system clock
        /// </summary>
        [Description("Clock fault")]
        CLOCK_FAULT = 0x0002,

        /// <summary>
        /// A Memory Fault was detected with flash regions
        /// </summary>
        [Description("Memory fault")]
        MEMORY_FAULT = 0x0004,

        /// <summary>
        ///  A Sensor fault was detected
        /// </summary>
        [Description("Sensor fault")]
        SENSOR_FAULT = 0x0008,

        /// <summary>
        /// A Barrier communication fault was detected
        /// </summary>
        [Description("Barrier communication fault")]
        BARRIER_COMM_FAULT = 0x0010,

        /// <summary>
        /// A fault from the internal voltages was detected
        /// </summary>
        [Description("Internal voltage fault")]
        VOLTAGE_FAULT = 0x0020,

        /// <summary>
        /// The transmitter is detecting a fault with the 4 to 20 mA current loop Regulation
        /// </summary>
        [Description("Current loop regulation fault")]
        CURRENT_LOOP_FAULT = 0x0040,

        /// <summary>
        /// Primary variable is under/over range limit
        /// </summary>
        [Description("PV out of limits")]
        PV_OUTOFLIM = 0x0080,

        /// <summary>
        /// Second or next variable are under/over range limit
        /// </summary>
        [Description("Second or next variable out of limits")]
        SEC_NEXT_VAR_OUTOFLIM = 0x0100,

        /// <summary>
        /// Analog output is saturated (outside 3.8 - 20.5 mA)
        /// </summary>
        [Description("Analog output saturated")]
        ANALOG_OUTPUT_SATURATED = 0x2000,

        /// <summary>
        /// Analog output held constant
        /// </summary>
        [Description("Output current fixed")]
        OUTPUT_CURRENT_FIXED = 0x4000,
    }
}
