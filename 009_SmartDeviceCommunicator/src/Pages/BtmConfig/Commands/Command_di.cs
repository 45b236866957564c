using System;
using System.Globalization;
using System.Text;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    internal class Command_di : BTMCommandTransaction
    {
        public Command_di(IModem modem) : base(modem, "Read statistics")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] {(byte) 'd', (byte) 'i'};
        }

        protected override void InitRxFrame()
        {
            rxFrame = new byte[128];
        }

        protected override bool IsRxFrameValid()
        {
            // Needs CR at offset 0 and offset 5, which fits one four-character field between the
            // leading CR and the next.
            return received > 5 && rxFrame[0] == 0x0D && rxFrame[5] == 0x0D;
        }

        protected override bool ProcessRxFrame()
        {
            // Decodes only the received bytes; only the first two split items are parsed.
            var s = Encoding.UTF8.GetString(rxFrame, 0, received).TrimStart('\r');
            var items = s.Split('\r');
            if (items.Length < 2)
                return false;

            // Both values are hex; a field that is not valid hex, or is too large for a ushort,
            // returns false.
            ushort preambles, lostFrames;
            if (!UInt16.TryParse(items[0], NumberStyles.HexNumber, CultureInfo.CurrentCulture, out preambles) ||
                !UInt16.TryParse(items[1], NumberStyles.HexNumber, CultureInfo.CurrentCulture, out lostFrames))
                return false;
            StatPreambles = preambles;
            StatLostFrames = lostFrames;

            return true;
        }

        public ushort StatPreambles { get; private set; }
        public ushort StatLostFrames { get; private set; }
    }
}
