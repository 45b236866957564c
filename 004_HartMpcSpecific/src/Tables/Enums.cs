/*
 * Maps numeric codes for construction and measurement setup to names. These are plain enums with
 * int underlying values, not bit masks like the status flag sets, so each value is one exclusive
 * code and values are not combined.
 */
namespace Hart.MpcSpecific.Tables
{
    /// <summary>
    /// Codes 230 and 251 recur with the names DeviceSpecific and None in several tables here.
    /// </summary>
    public enum DrainVentPositionCodes
    {
        OppositeProcessConnection = 0,
        AtSideOfFlange = 1,
        DeviceSpecific = 230,
        None = 251,
    }

    /// <summary>
    /// Has no 230 or 251 entry, so a code above 5 casts to an unnamed value whose ToString is just
    /// the number.
    /// </summary>
    public enum FillFluids
    {
        Insert_Fluid = 0,
        Food_safe = 1,
        Distilled_water = 2,
        Mineral_oil = 3,
        Vegetable_oil = 4,
        Hight_temperature_oil = 5
    }

    public enum FlangeTypes
    {
        Conventional = 0,
        Coplanar = 1,
        Flangeless = 2,
        RemoteSeal = 3,
        Union = 4,
        SanitaryClampFitting = 5,
        API_10000 = 6,
        SMS = 7,
        DRD = 8,
        Varivent = 9,
        KingGage = 10,
        DIN_11851 = 11,
        DIN_11864 = 12,
        DIN15_PN40 = 13,
        DIN20_PN40 = 14,
        DIN25_PN400 = 15,
        DIN40_PN40 = 16,
        DIN50_PN16 = 17,
        DeviceSpecific = 230,
        None = 251,
    }

    public enum MountingThreadCodes
    {
        M10 = 0,
        M12 = 1,
        _7_16_20_UNF = 2,
        DeviceSpecific = 230,
        None = 251
    }

    public enum PressureMeasurementApplicationCodes
    {
        Pressure = 0,
        OrificePlateFlowMeasurement = 1,
        HiLinePressure = 2,
        LiquidLevel = 3,
        DraftRange = 4,
        HydrostaticTangGuage = 5,
        DeviceSpecific = 230
    }

    public enum PressureMeasurementTypes
    {
        Differential_DP = 0,
        Gage_GP = 1,
        Absolute_AP = 2,
        Absolute_AgP = 3,
        DeviceSpecific1 = 230,
    }

    public enum ProcessConnectionThreadTypes
    {
        G1_2A = 0,
        _1_2in_NPT_Female = 1,
        _1_2in_14NOT = 2,
        _1_4in_18NPT_Female = 3,
        DeviceSpecfic = 230,
        None = 251,
    }

    public enum SensorTechnologyCodes
    {
        Capacitive = 0,
        Resistive = 1,
        Inductive = 2,
        Piezoresistive = 3,
        Ceramic_resistive = 4,
        Ceramic_capacitive = 5,
        Ceramic_resonative = 6,
        /// <summary>
        /// Three separate device-specific codes (230, 231 and 249) exist here, where other tables
        /// use only 230.
        /// </summary>
        DeviceSpecific_230 = 230,
        DeviceSpecific_231 = 231,
        DeviceSpecific_249 = 249
    }
}
