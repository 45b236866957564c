/*
 * Reads or writes the stub's PV unit as one byte, the same unit the command 1, 3, 14 and 15 stubs
 * report.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command44Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command44Stub(DeviceStub device) :
            base(44, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            // An empty request is rejected; bytes after the first are ignored.
            if (data.Length != 0)
            {
                _device.PvUnit = (UnitCodes)data[0];
                return true;
            }
            return false;
        }
        public override byte[] GetData()
        {
            return new byte[] { (byte)_device.PvUnit };
        }
    }
}
