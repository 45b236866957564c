/*
 * Sends a command in a master-to-slave long frame whose address is built from the device's
 * manufacturer ID, device type and device ID, with a 256-byte receive buffer.
 */
using Hart.CommandTransaction;
using Hart.Frames;
using Hart.Universal;

namespace Hart.Universal.CommandTransactions
{
    public class HartLongCommandTransaction : HartCommandTransaction
    {
        public HartLongCommandTransaction(IModem modem, HartCommand command, bool primaryMaster = true)
            : base(modem, CreateLongFrame(command.Device, command, primaryMaster), command, 256)
        {
        }

        private static HartFrame CreateLongFrame(Device device, HartCommand command, bool primaryMaster)
        {
            var address = new LongAddress(device.ManufacturerId, device.DeviceType, device.DeviceId, primaryMaster);
            // GetData is called once here, while the base constructor's arguments are built, so
            // the request data is fixed when the transaction is created.
            return new HartFrame(
                device.Preambles,
                HartFrame.MasterToSlaveLongFrame,
                (byte[])address,
                command.CmdNo,
                HartFrame.EmptyBuffer,
                command.GetData());
        }
    }
}
