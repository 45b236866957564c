/*
 * Returns the values of Current() and Por() as two 4-byte floats at offsets 0 and 4.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command2Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command2Stub(DeviceStub device) :
            base(2, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            byte[] data = new byte[8];
            // The command 40 stub can swap Current, so a fixed current set there shows up here.
            SetFloatValue(_device.Current(), data, 0);
            SetFloatValue(_device.Por(), data, 4);
            return data;
        }
    }
}
