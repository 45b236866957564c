namespace Hart.Universal.Tables
{
    /// <summary>Pressure, temperature, differential pressure and static pressure device status</summary>
    [System.Flags]
    public enum PressureStatus0 : byte
    {
        /// <summary>Pressure sensor break.</summary>
        PressureSensorBreak = 1 << 0,
        /// <summary>Temperature sensor break.</summary>
        TemperatureSensorBreak = 1 << 1,
        /// <summary>Static pressure sensor break.</summary>
        StaticPressureSensorBreak = 1 << 2,
        /// <summary>Pressure calibration required.</summary>
        PressureCalibrationRequired = 1 << 3,
        /// <summary>Pressure operating range exceeded (over range).</summary>
        PressureOperatingRangeExceeded = 1 << 4,
        /// <summary>Temperature operating range exceeded (over range).</summary>
        TemperatureOperatingRangeExceeded = 1 << 5,
        /// <summary>Static pressure operating range exceeded (over range).</summary>
        StaticPressureOperatingRangeExceed = 1 << 6,
        /// <summary>Reserved.</summary>
        Reserved = 1 << 7,
    }
}
