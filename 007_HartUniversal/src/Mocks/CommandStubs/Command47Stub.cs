/*
 * Reads or writes the stub's transfer function code as one byte, which the command 15 stub reports
 * at offset 1.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command47Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command47Stub(DeviceStub device) :
            base(47, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            // An empty request is rejected; only the first byte is used.
            if (data.Length != 0)
            {
                _device.TransferFunctionCode = (TransferFunctionCodes)data[0];
                return true;
            }
            return false;
        }
        public override byte[] GetData()
        {
            return new byte[] { (byte)_device.TransferFunctionCode };
        }
    }
}
