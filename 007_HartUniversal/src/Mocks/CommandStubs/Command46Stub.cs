/*
 * Keeps a set point on the stub itself, defaulting to 20.0, and echoes it as a 4-byte float; the
 * device is not changed.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command46Stub : HartCommand
    {
        public float SetPoint { get; set; } = 20.0f;
        public Command46Stub(DeviceStub device) :
            base(46, device.Device, string.Empty)
        {
        }
        public override bool SetData(byte[] data)
        {
            // Short requests are rejected without changing SetPoint.
            if (data.Length < 4)
            {
                return false;
            }
            SetPoint = GetFloatValue(data, 0);
            return true;
        }
        public override byte[] GetData()
        {
            var data = new byte[4];
            SetFloatValue(SetPoint, data, 0);
            return data;
        }
    }
}
