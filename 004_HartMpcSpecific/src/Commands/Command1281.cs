using Hart.Universal;
using Hart.Universal.Tables;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Command to read the capabilities of a device variable family
    /// </summary>
    public class Command1281 : Hart7ExtendedCommand
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Command1281"/> class.
        /// </summary>
        public Command1281(Device device, Enum variableCode) : base(1281, device, "Read capabilities")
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
        /// Revision of the variable family capabilities command
        /// </summary>
        public Byte FamilyDefinitionRevision { get; private set; }

        /// <summary>
        /// Within the Variable Family's definition, support for options which function independently
        /// </summary>
        public PressureFamilyCapabilities0 Capabilities0 { get; private set; }

        /// <summary>
        /// Within the Variable Family's definition, support for options which function independently
        /// </summary>
        public PressureFamilyCapabilities1 Capabilities1 { get; private set; }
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
            // Reply layout: variable code, family definition revision, then two capability bytes.
            if (data.Length < 4)
            {
                return false;
            }

            // Cast to the request's enum type; the reply code may differ from the requested one.
            VariableCode = (Enum)Enum.ToObject(RequestedVariableCode.GetType(), data[0]);
            FamilyDefinitionRevision = data[1];
            // Each capability byte is cast directly to its flags enum; undefined bits are kept as
            // they are.
            Capabilities0  = (PressureFamilyCapabilities0)data[2];
            Capabilities1 = (PressureFamilyCapabilities1)data[3];

            return true;
        }
        #endregion
    }
}
