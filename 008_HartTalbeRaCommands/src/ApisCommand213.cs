/*
 * Sends a single byte that selects which group of diagnostic data command 213 clears.
 */
using Hart.Universal;


namespace Hart.TalbeRa.Commands
{
    public class ApisCommand213 : HartCommand
    {
        private DiagnosticDataType ClearSelect;
        public ApisCommand213(Device device, DiagnosticDataType ClearSelect) : base(213, device, AppResources.DiagnosticDataClear) {
            this.ClearSelect = ClearSelect;
        }

        public override byte[] GetData()
        {
            // The cast relies on default enum numbering: HartErrorRate sends 0, MainSpeedResult 1,
            // HartAnswareDelayAndByteGap 2 and ManualResetSignals 3. Reordering the members
            // changes the byte sent.
            return new byte[]{(byte)this.ClearSelect};
        }

        public enum DiagnosticDataType
        {
            HartErrorRate,
            MainSpeedResult,
            HartAnswareDelayAndByteGap,
            ManualResetSignals,
        }
    }
}
