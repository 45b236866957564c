/*
 * Sends a command in a master-to-slave short frame addressed by the device's poll address, with a
 * 256-byte receive buffer.
 */
using Hart.CommandTransaction;
using Hart.Frames;
using Hart.Universal;

namespace Hart.Universal.CommandTransactions
{
    public class HartShortCommandTransaction : HartCommandTransaction
    {
        public HartShortCommandTransaction(IModem modem, HartCommand command, bool primaryMaster = true)
            : base(modem, CreateShortFrame(command.Device, command, primaryMaster), command, 256)
        {
        }

        private static HartFrame CreateShortFrame(Device device, HartCommand command, bool primaryMaster)
        {
            var address = new ShortAddress(device.PollAddress, primaryMaster);
            // The command's GetData runs only once, during construction, so later changes to the
            // command are not sent by this transaction.
            return new HartFrame(
                device.Preambles,
                HartFrame.MasterToSlaveShortFrame,
                (byte[])address,
                command.CmdNo,
                HartFrame.EmptyBuffer,
                command.GetData());

        }
    }
}
