/*
 * Reads or writes the response preamble count as one byte on the base class's Device, which the
 * command 0 stub reports in its revision 7 block.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command59Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command59Stub(DeviceStub device) :
            base(59, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            // Empty requests are rejected; bytes after the first are ignored.
            if (data.Length != 0)
            {
                Device.ResponsePreambles = data[0];
                return true;
            }
            return false;
        }
        public override byte[] GetData()
        {
            return new byte[] { Device.ResponsePreambles };
        }
    }
}
