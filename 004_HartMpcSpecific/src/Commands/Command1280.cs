using Hart.Universal;
using Hart.Universal.Tables;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Command to read the status of a pressure
    /// </summary>
    public class Command1280 : Hart7ExtendedCommand
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Command1280"/> class.
        /// </summary>
        public Command1280(Device device, Enum variableCode) : base(1280, device, "Read pressure status")
        {
            // Kept so the request byte can be built and the reply code cast back to the same enum
            // type.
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
        /// Pressure connected to the variable code specified in the response
        /// </summary>
        public DeviceVariableStatus VariableStatus { get; private set; }

        /// <summary>
        /// Process variable status bits
        /// </summary>
        public PressureStatus0 PressureStatus { get; private set; }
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
            // Reply layout: variable code, variable status, pressure status, one byte each.
            if (data.Length < 3)
            {
                return false;
            }

            // The reply code is cast to the enum type of the request, so it can be compared with
            // RequestedVariableCode even if the device reports a different code.
            VariableCode = (Enum)Enum.ToObject(RequestedVariableCode.GetType(), data[0]);
            VariableStatus = (DeviceVariableStatus)data[1];
            PressureStatus = (PressureStatus0)data[2];

            return true;
        }
        #endregion
    }
}
