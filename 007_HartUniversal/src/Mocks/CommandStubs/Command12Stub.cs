/*
 * Answers a read by encoding the stub's stored message with Commands.Command17's GetData, so the
 * reply uses that command's byte layout.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command12Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command12Stub(DeviceStub device) :
            base(12, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            return new Commands.Command17(_device.Device, _device.Message).GetData();
        }
    }
}
