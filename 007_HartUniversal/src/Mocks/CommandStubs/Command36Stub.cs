/*
 * Carries command number 36 with no data handling of its own, so the HartCommand base members
 * decide its data.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command36Stub : HartCommand
    {
        public Command36Stub(DeviceStub device) :
            base(36, device.Device, string.Empty)
        {
        }
    }
}
