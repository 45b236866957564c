/*
 * Returns the primary variable as a 5-byte block: unit code at 0, value as a 4-byte float at 1.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command1Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command1Stub(DeviceStub device) :
            base(1, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            byte[] data = new byte[5];
            data[0] = (byte)_device.PvUnit;
            // Pv() is called on every request, so each reply carries its current result.
            SetFloatValue(_device.Pv(), data, 1);
            return data;
        }
    }
}
