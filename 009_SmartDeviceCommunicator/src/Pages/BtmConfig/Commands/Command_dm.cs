/*
 * Requests the device's Bluetooth identifier and parses it from a reply whose fields are separated
 * by carriage returns. The reply must start with a carriage return. The first field after it is
 * stored, with colons added between character pairs when that field is twelve characters long.
 */
using Hart.CommandTransaction;
using System;
using System.Text;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    internal class Command_dm : BTMCommandTransaction
    {
        public Command_dm(IModem modem) : base(modem, "Read bluetooth ID")
        { }

        protected override void InitTxFrame()
        {
            txFrame = new byte[] {(byte) 'd', (byte) 'm'};
        }

        protected override void InitRxFrame()
        {
            rxFrame = new byte[128];
        }

        protected override bool IsRxFrameValid()
        {
            // Requires at least one byte and a leading CR, which ProcessRxFrame then strips.
            return received > 0 && rxFrame[0] == 0x0D;
        }

        protected override bool ProcessRxFrame()
        {
            var s = Encoding.UTF8.GetString(rxFrame, 0, rxFrame.Length).TrimStart('\r');
            var items = s.Split('\r');
            if (items.Length < 1)
                return false;

            string str = items[0];
            if (str.Length == 12)
            {
                // Inserting from the highest index down keeps the earlier positions unchanged, so
                // "001A7DDA7113" becomes "00:1A:7D:DA:71:13".
                str = str.Insert(10, ":").Insert(8, ":").Insert(6, ":").Insert(4, ":").Insert(2, ":");
            }

            BluetoothID = str;

            return true;
        }
        public string BluetoothID { get; private set; }
    }
}
