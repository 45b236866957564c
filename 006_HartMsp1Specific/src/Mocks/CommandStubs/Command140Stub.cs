/*
 * Simulates command 140 by encoding the stub's current Dv0Sub as one byte through
 * Command139.GetData, which returns the value Command139Stub last stored.
 */
using Hart.Msp1Specific.Commands;
using Hart.Universal;

namespace Hart.Msp1Specific.Mocks.CommandStubs
{
    internal class Command140Stub : HartCommand
    {
        private readonly DeviceStub _device;

        public Command140Stub(DeviceStub device)
            : base(140, device.Device, string.Empty)
        {
            _device = device;
        }

        public override byte[] GetData()
        {
            return new Command139(_device.Device, _device.Dv0Sub).GetData();
        }
    }
}
