/*
 * Command that sends a fixed two-byte frame and treats the exchange as successful without reading
 * any reply bytes.
 */
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    internal class Command_df : BTMCommandTransaction
    {
        public Command_df(IModem modem) : base(modem, "Reset to factory settings")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x66 };
        }

        protected override void InitRxFrame()
        {
            // An empty buffer means no reply bytes are expected.
            rxFrame = new byte[0];
        }

        protected override bool IsRxFrameValid()
        {
            return true;
        }

        protected override bool ProcessRxFrame()
        {
            return true;
        }
    }
}
