/*
 * Decodes the one-byte reply of command 216 into an enumerated result code stored in a public
 * field.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand216 : HartCommand
    {
        public ForcedDiagnosticStatusEnum ForcedDiagnosticStatus;


        public ApisCommand216(Device device) : base(216, device, AppResources.DiagnosticDataRead) { }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 1)
            {
                // The byte is cast without a range check. 0 maps to ManualDiagResult_OK and 11 to
                // ManualDiagResult_AirLeakError, while a byte such as 20 still yields an enum
                // value that matches no named member.
                this.ForcedDiagnosticStatus = (ForcedDiagnosticStatusEnum)data[0];
                return true;
            }
            else
            {
                // An empty payload leaves the previous status in place.
                return false;
            }
        }
        /// <summary>
        /// Member order fixes the numeric codes 0 to 11, so inserting or reordering members changes
        /// how reply bytes are read.
        /// </summary>
        public enum ForcedDiagnosticStatusEnum
        {
            ManualDiagResult_OK,
            ManualDiagResult_HardwareError,
            ManualDiagResult_PVError,
            ManualDiagResult_SPError,
            ManualDiagResult_CalibrationError,
            ManualDiagResult_ConditionsError,
            ManualDiagResult_EpLoPressError,
            ManualDiagResult_EpHiPressError,
            ManualDiagResult_SupplyPressError,
            ManualDiagResult_PVSensorRangeError,
            ManualDiagResult_PVSensorMoveError,
            ManualDiagResult_AirLeakError,
        }
    }
}
