/*
 * Returns the poll address and loop current mode as two bytes, whatever protocol revision the stub
 * reports.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command7Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command7Stub(DeviceStub device) :
            base(7, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            return new byte[] { _device.PollAddress, (byte)_device.LoopCurrentMode };
        }
    }
}
