// ReSharper disable InconsistentNaming

namespace Hart.MptSpecific.Extensions
{
    /// <summary>
    /// Status codes with an int underlying type and no Flags attribute. Values such as 0x11 and
    /// 0x12 share the 0x10 bit with Bad_SensorFailure but are separate codes, so match them with ==
    /// rather than with bit tests.
    /// </summary>
    public enum Ds33Status
    {
        Ok = 0x80,
        Uncertain_ValueTooLow = 0x41,
        Uncertain_ValueTooHigh = 0x42,
        Uncertain_LastUsableValue = 0x44,
        Uncertain_SensorConversionNotAccurate = 0x50,
        Uncertain_SensorCalibrationLowLimited = 0x65,
        Uncertain_SensorCalibrationHighLimited = 0x66,
        Bad_NotSpecific = 0x00,
        Bad_ConfigurationError = 0x04,
        Bad_NotConnected = 0x28,
        Bad_SensorFailure = 0x10,
        Bad_SensorFailureLowLimited = 0x11,
        Bad_SensorFailureHighLimited = 0x12,
        Bad_NoCommunication = 0x14,
        Bad_DeviceFailure = 0x0C
    }
}
