/*
 * Answers a read by encoding the stub's tag, descriptor and date with Commands.Command18's
 * GetData, so the reply uses that command's byte layout.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command13Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command13Stub(DeviceStub device) :
            base(13, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            return new Commands.Command18(_device.Device, _device.Tag, _device.Descriptor, _device.Date).GetData();
        }
    }
}
