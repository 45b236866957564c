/*
 * Simulates command 139. SetData parses the one-byte setting through Command140 and stores it in
 * the stub's Dv0Sub. GetData encodes the current value back through Command139, so the reply
 * echoes what was written.
 */
using Hart.Msp1Specific.Commands;
using Hart.Universal;

namespace Hart.Msp1Specific.Mocks.CommandStubs
{
    internal class Command139Stub : HartCommand
    {
        private readonly DeviceStub _device;

        public Command139Stub(DeviceStub device)
            : base(139, device.Device, string.Empty)
        {
            _device = device;
        }

        public override bool SetData(byte[] data)
        {
            var command = new Command140(_device.Device);

            if (command.SetData(data))
            {
                _device.Dv0Sub = command.Dv0Sub;

                return true;
            }

            return false;
        }

        public override byte[] GetData()
        {
            return new Command139(_device.Device, _device.Dv0Sub).GetData();
        }
    }
}
