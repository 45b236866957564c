/*
 * Reads five single-byte step times from the command 212 payload into its own copy of the command
 * 211 struct, leaving every other field in that copy as it was.
 */
using Hart.Universal;
using Hart.TalbeRa.Commands;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand212 : HartCommand
    {
        public ApisCommand211.DiagnosticStatusSignalsStruct diagnosticStatusSignals = new ApisCommand211.DiagnosticStatusSignalsStruct();
        public ApisCommand212(Device device) : base(212, device, AppResources.DiagnosticDataRead) { }

        /// <summary>
        /// The struct argument is copied on assignment, so later SetData writes land only in this
        /// command's field. A caller who wants the combined result must read
        /// diagnosticStatusSignals back from this instance.
        /// </summary>
        public ApisCommand212(Device device, ApisCommand211.DiagnosticStatusSignalsStruct DiagnosticStatusSignals) : base(212, device, AppResources.DiagnosticDataRead)
        {
            this.diagnosticStatusSignals = DiagnosticStatusSignals;
        }

        public override bool SetData(byte[] data)
        {
            // Needs bytes 0 to 4; a shorter payload returns false without changing any field.
            if (data.Length >= 5)
            {
                this.diagnosticStatusSignals.MainLoopStepTime0 = data[0];
                this.diagnosticStatusSignals.MainLoopStepTime1 = data[1];
                this.diagnosticStatusSignals.MainLoopStepTime2 = data[2];
                this.diagnosticStatusSignals.MainLoopStepTime3 = data[3];
                this.diagnosticStatusSignals.MainLoopStepTime4 = data[4];



                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
