/*
 * Builds a 24-byte reply of loop current followed by four unit-and-value pairs for Pv, Sv, Tv and
 * Fv.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command3Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command3Stub(DeviceStub device) :
            base(3, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            // Offsets: current at 0; unit bytes at 4, 9, 14 and 19, each followed by its 4-byte
            // float, so every pair takes five bytes.
            byte[] data = new byte[24];
            SetFloatValue(_device.Current(), data, 0);
            data[4] = (byte)_device.PvUnit;
            SetFloatValue(_device.Pv(), data, 5);
            data[9] = (byte)_device.SvUnit;
            SetFloatValue(_device.Sv(), data, 10);
            data[14] = (byte)_device.TvUnit;
            SetFloatValue(_device.Tv(), data, 15);
            data[19] = (byte)_device.FvUnit;
            SetFloatValue(_device.Fv(), data, 20);
            return data;
        }
    }
}
