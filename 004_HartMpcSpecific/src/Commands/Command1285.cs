using Hart.Universal;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Command to read associated device variables
    /// </summary>
    public class Command1285: Hart7ExtendedCommand
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Command1285"/> class.
        /// </summary>
        public Command1285(Device device, Enum variableCode) : base(1285, device, "Read associated device variables")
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
        /// Device variable index that represents the associated sensor cell temperature measurement
        /// </summary>
        public Byte AssociatedCellTemperatureMeasurement { get; private set; }

        /// <summary>
        /// Device variable index that represents the associated sensor static pressure measurement
        /// </summary>
        public Byte AssociatedStatisPressureMeasurement { get; set; }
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
            // Reply layout: variable code, then two device variable indexes, one byte each.
            if (data.Length < 3)
            {
                return false;
            }

            // Cast to the request's enum type; the reply code may differ from the requested one.
            VariableCode = (Enum)Enum.ToObject(RequestedVariableCode.GetType(), data[0]);
            AssociatedCellTemperatureMeasurement = data[1];
            AssociatedStatisPressureMeasurement = data[2];
            return true;
        }
        #endregion
    }
}
