/*
 * Command that sends a fixed two-byte frame and expects no reply, so validation and processing
 * always report success.
 */
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    class Command_dw : BTMCommandTransaction
    {
        public Command_dw(IModem modem) : base(modem, "Set Squawk mode to OFF")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x77 };
        }

        protected override void InitRxFrame()
        {
            // No receive bytes are kept for this command.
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
