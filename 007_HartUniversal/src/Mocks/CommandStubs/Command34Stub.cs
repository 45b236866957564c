/*
 * Reads or writes the stub's damping value as a single 4-byte float.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command34Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command34Stub(DeviceStub device) :
            base(34, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            // Requests shorter than four bytes are rejected; bytes after the first four are
            // ignored.
            if (data.Length >= 4)
            {
                _device.Damping = GetFloatValue(data, 0);
                return true;
            }
            return false;
        }
        public override byte[] GetData()
        {
            byte[] data = new byte[4];
            SetFloatValue(_device.Damping, data, 0);
            return data;
        }
    }
}
