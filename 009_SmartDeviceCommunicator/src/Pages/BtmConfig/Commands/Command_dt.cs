/*
 * Device settings commands that each send a two-byte frame and expect no reply data. The fixed
 * commands always send the same frame. CommandSensitivity and CommandGain pick the second byte
 * from a constructor argument, and CommandGain rejects values outside 0 to 3 when it is
 * constructed. Every class uses an empty receive buffer and accepts the exchange unconditionally.
 */
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{

    internal class Command_dt : BTMCommandTransaction
    {
        public Command_dt(IModem modem) : base(modem, "Turn on USB compliant")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x74 };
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


    internal class Command_du : BTMCommandTransaction
    {
        public Command_du(IModem modem) : base(modem, "Turn off USB compliant")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x75 };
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

    internal class CommandSensitivity : BTMCommandTransaction
    {
        private readonly bool _highSensitivity;

        public CommandSensitivity(IModem modem, bool highSensitivity) : base(modem, "Ustawianie czułości")
        {
            _highSensitivity = highSensitivity;
        }

        protected override void InitTxFrame()
        {
            // The flag picks one of two frames that share the first byte and differ only in the
            // second.
            txFrame = _highSensitivity ? new byte[] { 0x64, 0x68 } : new byte[] { 0x64, 0x67 };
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

    internal class CommandGain : BTMCommandTransaction
    {
        private readonly int _gain;

        public CommandGain(IModem modem, int gain) : base(modem, "Ustawianie wzmocnienia")
        {
            // Checked here so that the index into gainChars in InitTxFrame cannot go out of range.
            if (gain < 0 || gain > 3)
                throw new System.ArgumentException("Gain");

            _gain = gain;
        }

        protected override void InitTxFrame()
        {
            // The gain value indexes this table directly: gain 0 sends 'j', gain 2 sends 'l' and
            // gain 3 sends 'n', each after the shared first byte.
            char[] gainChars = { 'j', 'k', 'l', 'n' };
            txFrame = new byte[] { 0x64, (byte) gainChars[_gain] };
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
