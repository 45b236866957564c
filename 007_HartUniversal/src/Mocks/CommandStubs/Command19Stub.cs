/*
 * Handles a final assembly number write by decoding with Commands.Command16, and echoes the stored
 * value in Commands.Command19's layout.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command19Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command19Stub(DeviceStub device) :
            base(19, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            var command = new Commands.Command16(_device.Device);
            // The stub keeps its old number unless the decode returns true.
            bool doSet = command.SetData(data);
            if (doSet)
            {
                _device.FinalAssemblyNumber = command.FinalAssemblyNumber;
            }
            return doSet;
        }
        public override byte[] GetData()
        {
            return new Commands.Command19(_device.Device, _device.FinalAssemblyNumber).GetData();
        }
    }
}
