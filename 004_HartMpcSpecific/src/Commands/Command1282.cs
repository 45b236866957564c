using Hart.Universal;
using Hart.Universal.Tables;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Command to read the status bit mask of a device variable family indicating which status conditions are supported
    /// </summary>
    public class Command1282: Hart7ExtendedCommand
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Command1282"/> class.
        /// </summary>
        public Command1282(Device device, Enum variableCode) : base(1282, device, "Read supported status mask")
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
        /// This element is a status bit mask. 
        /// It is used to communicate the conditions about the specified variable which the device/manufacturer choses to implement and support
        /// </summary>
        public DeviceVariableStatus SupportedDeviceVariableFamilyStatusBitMask { get; private set; }

        /// <summary>
        /// This element is a status bit mask.
        /// It is used to communicate the conditions about the specified variable which the device/manufacturer choses to implement and support
        /// </summary>
        public PressureStatus0 SupportedPressureStatus0BitMask { get; private set; }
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
            // Reply layout: variable code, supported variable status mask, supported pressure
            // status mask.
            if (data.Length < 3)
            {
                return false;
            }

            // Cast to the request's enum type; the reply code may differ from the requested one.
            VariableCode = (Enum)Enum.ToObject(RequestedVariableCode.GetType(), data[0]);
            // Both masks use the same enums as the status read by command 1280, so a status can be
            // tested against them bit by bit.
            SupportedDeviceVariableFamilyStatusBitMask = (DeviceVariableStatus)data[1];
            SupportedPressureStatus0BitMask = (PressureStatus0)data[2];

            return true;
        }
        #endregion
    }
}
