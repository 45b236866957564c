/*
 * Carries command number 37 with no data handling of its own, so the HartCommand base members
 * decide its data.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command37Stub : HartCommand
    {
        public Command37Stub(DeviceStub device) :
            base(37, device.Device, string.Empty)
        {
        }
    }
}
