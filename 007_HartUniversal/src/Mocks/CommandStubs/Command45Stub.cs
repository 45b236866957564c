/*
 * Keeps a set point on the stub itself, defaulting to 4.0, and echoes it as a 4-byte float; writes
 * never touch the device.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command45Stub : HartCommand
    {
        public float SetPoint { get; set; } = 4.0f;
        public Command45Stub(DeviceStub device) :
            base(45, device.Device, string.Empty)
        {
        }
        public override bool SetData(byte[] data)
        {
            // Fewer than four bytes leaves SetPoint unchanged and reports failure.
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
