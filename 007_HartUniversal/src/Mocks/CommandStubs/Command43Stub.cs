/*
 * Carries command number 43 with no data handling of its own, so the HartCommand base members
 * decide its data.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command43Stub : HartCommand
    {
        public Command43Stub(DeviceStub device) :
            base(43, device.Device, string.Empty)
        {
        }
    }
}
