/*
 * Command_dv parses an eight-field reply, separated by carriage returns, into the device name,
 * date, battery readings, error and flag words, and power-off time. Command_dx sends a fixed frame
 * and expects no reply. Battery temperature and voltage are converted from raw counts by formulas
 * chosen from the revision number taken from Name, so Name must be set before those conversions
 * run. Gain is derived from two bits of Flags.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Hart.CommandTransaction;
using System.Text;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    class Command_dx : BTMCommandTransaction
    {
        public Command_dx(IModem modem) : base(modem, "Clear errors flags")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x78 };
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

    class Command_dv : BTMCommandTransaction
    {
        public Command_dv(IModem modem) : base(modem, "Read status")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] { 0x64, 0x76 };
        }


        protected override void InitRxFrame()
        {
            rxFrame = new byte[128];
        }

        protected override bool IsRxFrameValid()
        {
            // The reply must begin with LF followed by CR.
            return received > 0 && rxFrame[0] == 0x0A && rxFrame[1] == 0x0D;
        }

        protected override bool ProcessRxFrame()
        {
            // Only the received bytes are decoded. LF-CR pairs are collapsed to a single CR so
            // that every field is separated by CR alone.
            var str = Encoding.UTF8.GetString(rxFrame, 0, received).Replace("\n\r", "\r");
            var s = str.TrimStart('\r');
            var items = s.Split('\r');
            // Fewer than eight fields rejects the frame; any extra fields are ignored.
            if (items.Length < 8)
                return false;

            // Name is assigned first because Bin2Temperature and Bin2Vbat read RevisionNumber from
            // it. The Parse calls below throw on a field that is not valid hex instead of
            // returning false.
            Name = items[0];
            Date = items[1];
            BatLevel = Int32.Parse(items[2], NumberStyles.HexNumber);
            BatTemperature = Bin2Temperature(UInt16.Parse(items[3], NumberStyles.HexNumber));
            BatVoltage = Bin2Vbat(UInt16.Parse(items[4], NumberStyles.HexNumber));
            Errors = UInt16.Parse(items[5], NumberStyles.HexNumber);
            Flags = UInt16.Parse(items[6], NumberStyles.HexNumber);
            TimeToPowerOff = Int32.Parse(items[7], NumberStyles.HexNumber);

            return true;
        }

        private int RevisionNumber
        {
            get
            {
                // Takes the first run of digits in Name. If Name has no digits, the match value is
                // empty and Int32.Parse throws.
                int rev = Int32.Parse(Regex.Match(Name, @"\d+").Value);
                return rev;
            }
        }

        public string Name { get; private set; }
        public string Date { get; private set; }
        public int BatLevel { get; private set; }
        public double BatTemperature { get; private set; }
        public double BatVoltage { get; private set; }
        public UInt16 Errors { get; private set; }
        public UInt16 Flags { get; private set; }
        public int TimeToPowerOff { get; private set; }

        public int Gain
        {
            // Bits 3 and 4 of Flags: for example, Flags 0x0010 gives (0x0010 & 0x0018) >> 3 = 2.
            get { return (Flags & 0x0018) >> 3; }
        }

        private double Bin2Temperature(UInt16 bin)
        {
            // Revisions below 5 use a linear formula: a raw value of 3000 gives 3000 * 0.10318 -
            // 277.75 = 31.79.
            if (RevisionNumber < 5)
            {
                return bin * 0.10318 - 277.75;
            }
            
            // Later revisions scale the raw value and then apply a quadratic: raw 273 gives t1 of
            // about 100 and a result of about 186.6.
            double t1 = bin * 0.3663003663003663;
            return ((-0.000008451576*t1) - 0.1769281)*t1 + 204.3937;
        }

        private double Bin2Vbat(UInt16 bin)
        {
            // Raw 3000 gives about 3.597 below revision 5 and about 3.296 from revision 5 on.
            if (RevisionNumber < 5)
            {
                return bin * 0.001199;
            }
            
            return bin * 0.0010986;
        }
    }
}
