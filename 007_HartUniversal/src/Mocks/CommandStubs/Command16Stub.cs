/*
 * Answers a read by encoding the stub's final assembly number with Commands.Command19's GetData,
 * sharing that command's layout.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command16Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command16Stub(DeviceStub device) :
            base(16, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            return new Commands.Command19(_device.Device, _device.FinalAssemblyNumber).GetData();
        }
    }
}
