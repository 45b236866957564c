using Hart.Universal;
using Hart.Universal.Tables;
using Hart.MpcSpecific.Tables;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Command to transmit pressure sensor information
    /// </summary>
    public class Command1283 : Hart7ExtendedCommand
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Command1283"/> class.
        /// </summary>
        public Command1283(Device device, Enum variableCode) : base(1283, device, "Read pressure sensor information")
        {
            RequestedVariableCode = variableCode;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Variable code specified in the request data
        /// </summary>
        public Enum RequestedVariableCode { get; }

        /// <summary>
        /// Variable code specified in the response
        /// </summary>
        public Enum VariableCode { get; private set; }

        /// <summary>
        /// Type of pressure measurement (absolute, gauge or differential pressure).
        /// </summary>
        public PressureMeasurementTypes PressureMeasurementType { get; private set; }

        /// <summary>
        /// Fill fluid type of the device's measurement cell module
        /// </summary>
        public FillFluids ModuleFillFluid { get; set; }

        /// <summary>
        /// Diaphragm material of the device's cell module
        /// </summary>
        public MaterialCodes DiaphragmMaterial { get; set; }

        /// <summary>
        /// Hardware revision of the device’s pressure sensor.
        /// </summary>
        public Byte SensorHardwareRevision { get; set; }

        /// <summary>
        /// Brief description of the technology the device uses to convert pressure to an electronic signal (e.g piezoresistive, pipe vibration)
        /// </summary>
        public SensorTechnologyCodes SensorTechnology { get; set; }

        /// <summary>
        /// Unit of the associated pressure values
        /// </summary>
        public UnitCodes PressureUnit { get; set; }

        /// <summary>
        /// Absolute minimal pressure
        /// </summary>
        public Single MinimumAbsolutePressure { get; set; }

        /// <summary>
        /// Maximum static pressure
        /// </summary>
        public Single MaximumStaticPressure { get; set; }
        #endregion

        #region Protected override members
        /// <summary>
        /// Gets command request data
        /// </summary>
        /// <returns>Request data</returns>
        protected override Byte[] OnGetData()
        {
            // Convert.ToByte throws when the enum value is outside 0..255.
            return new byte[] { System.Convert.ToByte(RequestedVariableCode) };
        }

        /// <summary>
        /// Sets command response data and fills properties
        /// </summary>
        /// <param name="data">Response data</param>
        /// <returns>Set success</returns>
        protected override Boolean OnSetData(Byte[] data)
        {
            // Seven single-byte fields at 0..6 and two 4-byte floats at 7..10 and 11..14 make 15
            // bytes.
            if (data.Length < 15)
            {
                return false;
            }

            // Cast to the request's enum type; the reply code may differ from the requested one.
            VariableCode = (Enum)Enum.ToObject(RequestedVariableCode.GetType(), data[0]);
            PressureMeasurementType = (PressureMeasurementTypes)data[1];
            ModuleFillFluid = (FillFluids)data[2];
            DiaphragmMaterial = (MaterialCodes)data[3];
            SensorHardwareRevision = data[4];
            SensorTechnology = (SensorTechnologyCodes)data[5];
            PressureUnit = (UnitCodes)data[6];
            // Both floats share the unit read from byte 6.
            MinimumAbsolutePressure = GetFloatValue(data, 7);
            MaximumStaticPressure = GetFloatValue(data, 11);

            return true;
        }
        #endregion
    }
}
