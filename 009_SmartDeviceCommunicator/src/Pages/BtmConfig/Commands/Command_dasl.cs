/*
 * Device commands that each send a short frame and expect no reply data: the receive buffer is
 * empty, and validation and processing always succeed. Most send a fixed two-byte frame.
 * Command_ds instead builds its frame from a time value. Each class passes the modem and a display
 * label to BTMCommandTransaction and fills in txFrame and rxFrame.
 */
using System.Text;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    internal class Command_da : BTMCommandTransaction
    {
        public Command_da(IModem modem) : base(modem, "Power OFF")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x61 };
        }

        protected override void InitRxFrame()
        {
            // A zero-length receive buffer means no reply bytes are kept for this command.
            rxFrame = new byte[0];
        }

        protected override bool IsRxFrameValid()
        {
            // No reply is expected, so there is nothing to check.
            return true;
        }

        protected override bool ProcessRxFrame()
        {
            return true;
        }
    }

    internal class Command_do : BTMCommandTransaction
    {
        public Command_do(IModem modem) : base(modem, "CD polarity reversed OFF")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x6F };
        }

        protected override void InitRxFrame()
        {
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

    internal class Command_dp : BTMCommandTransaction
    {
        public Command_dp(IModem modem) : base(modem, "CD polarity reversed ON")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x70 };
        }

        protected override void InitRxFrame()
        {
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

    internal class Command_ds : BTMCommandTransaction
    {
        /// <summary>
        /// Sent as four uppercase hex digits, which covers the full ushort range 0 to FFFF.
        /// </summary>
        private ushort _time;

        public Command_ds(IModem modem, ushort time) : base(modem, "Set time to power off")
        {
            _time = time;
        }

        protected override void InitTxFrame()
        {
            // For example, a time of 300 gives "ds012C". X4 pads with leading zeros, so the text
            // is always six characters.
            var s = "ds" + _time.ToString("X4");

            // Every character here is ASCII, so UTF-8 yields one byte per character.
            txFrame = Encoding.UTF8.GetBytes(s);
        }

        protected override void InitRxFrame()
        {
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
