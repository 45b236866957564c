using Hart.Universal;
using Hart.Universal.Tables;
using Hart.MpcSpecific.Tables;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Command to read information about the pressure device’s connection to the process
    /// </summary>
    public class Command1284 : Hart7ExtendedCommand
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Command1284"/> class.
        /// </summary>
        public Command1284(Device device, Enum variableCode) : base(1284, device, "Read process connection")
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
        /// Type of flange on the device’s process connection
        /// </summary>
        public FlangeTypes FlangeType { get; private set; }

        /// <summary>
        /// Material of the flange (flush flange, extended flange, bolted flange) on the device’s process connection
        /// </summary>
        public MaterialCodes FlangeMaterial { get; set; }

        /// <summary>
        /// Material of the flange gasket (standard flange, extended flange, bolted flange) on the device’s process connection
        /// </summary>
        public MaterialCodes FlangeGasketMaterial { get; set; }

        /// <summary>
        /// Material of the bolts on the device’s process connection
        /// </summary>
        public MaterialCodes BoltsMaterial { get; set; }

        /// <summary>
        /// Material of the nuts on the device’s process connection
        /// </summary>
        public MaterialCodes NutsMaterial { get; set; }

        /// <summary>
        /// Material of the drain or vent element on the device’s process connection
        /// </summary>
        public MaterialCodes DrainVentMaterial { get; set; }

        /// <summary>
        /// Position of the drain/vent on the device’s process connection
        /// </summary>
        public DrainVentPositionCodes DrainVentPosition { get; set; }

        /// <summary>
        /// Type of thread on the device’s process connection
        /// </summary>
        public ProcessConnectionThreadTypes ProcessConnectionThread { get; set; }

        /// <summary>
        /// Type of thread used to mount the device’s process connection
        /// </summary>
        public MountingThreadCodes MountingThread { get; set; }

        /// <summary>
        /// Type of pressure measurement (absolute, gauge or differential pressure)
        /// </summary>
        public PressureMeasurementApplicationCodes PressureMeasurementApplication { get; set; }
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
            // Reply layout: eleven single-byte codes at offsets 0..10, starting with the variable
            // code.
            if (data.Length < 11)
            {
                return false;
            }

            // Cast to the request's enum type; the reply code may differ from the requested one.
            VariableCode = (Enum)Enum.ToObject(RequestedVariableCode.GetType(), data[0]);
            FlangeType = (FlangeTypes)data[1];
            // Five material codes follow in order: flange, gasket, bolts, nuts, drain or vent.
            FlangeMaterial = (MaterialCodes)data[2];
            FlangeGasketMaterial = (MaterialCodes)data[3];
            BoltsMaterial = (MaterialCodes)data[4];
            NutsMaterial = (MaterialCodes)data[5];
            DrainVentMaterial = (MaterialCodes)data[6];
            DrainVentPosition = (DrainVentPositionCodes)data[7];
            ProcessConnectionThread = (ProcessConnectionThreadTypes)data[8];
            MountingThread = (MountingThreadCodes)data[9];
            PressureMeasurementApplication = (PressureMeasurementApplicationCodes)data[10];

            return true;
        }
        #endregion
    }
}
