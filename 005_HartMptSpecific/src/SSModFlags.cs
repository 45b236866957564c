/*
 * A sixteen-bit status word in which each bit, from 0x0001 through 0x8000, has its own named flag,
 * so every UInt16 value is a combination of named flags. Test a single flag with & or HasFlag; the
 * Description attributes hold display text.
 */
using System;
using System.ComponentModel;

namespace Hart.MptSpecific
{
    [Flags]
    public enum SSModFlags : UInt16
    {
        [Description("Ram test error")] RAM_TEST_ERROR = 0x0001,
        [Description("Flash CRC error")] FLASH_CRC_ERROR = 0x0002,
        [Description("Bad CRC in segment info")] BADCRC_IN_SEGMENT_INFO = 0x0004,
        [Description("Oscillator fault")] OSCILLATOR_FAULT = 0x0008,
        [Description("HT 430 init error")] HT430_INIT_ERROR = 0x0010,
        [Description("Adc interface master error")] ADC_INTERFACE_MASTER_ERROR = 0x0020,
        [Description("Adc interface slave error")] ADC_INTERFACE_SLAVE_ERROR = 0x0040,
        [Description("ADC didn't respond")] ADC_NOT_RESPONDED = 0x0080,
        /// <summary>
        /// Flags from 0x0100 upward are sensor, variable and output conditions, while the lower
        /// byte holds self-test and hardware errors.
        /// </summary>
        [Description("Sensor failure")] SENSOR_FAILURE = 0x0100,
        [Description("Sensor not connected")] SENSOR_NOT_CONNECTED = 0x0200,
        [Description("Primary variable not valid")] PRIMARY_VARIABLE_NOT_VALID = 0x0400,
        [Description("Primary variable out of limits")] PRIMARY_VARIABLE_OUT_OF_LIMITS = 0x0800,
        [Description("Secondary variable out of limits")] SECONDARY_VARIABLE_OUT_OF_LIMITS = 0x1000,
        [Description("Analog output saturated")] ANALOG_OUTPUT_SATURATED = 0x2000,
        [Description("Output current fixed")] OUTPUT_CURRENT_FIXED = 0x4000,
        [Description("Hot start occure")] HOT_START_OCCURE = 0x8000
    }
}
