/*
 * Handles a tag, descriptor and date write by decoding with Commands.Command13, and echoes them in
 * Commands.Command18's layout.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command18Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command18Stub(DeviceStub device) :
            base(18, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            var command = new Commands.Command13(_device.Device);
            // All three fields are copied together and only on a successful decode, so a failed
            // request never leaves them half updated.
            bool doSet = command.SetData(data);
            if (doSet)
            {
                _device.Tag = command.Tag;
                _device.Descriptor = command.Descriptor;
                _device.Date = command.Date;
            }
            return doSet;
        }
        public override byte[] GetData()
        {
            return new Commands.Command18(_device.Device, _device.Tag, _device.Descriptor, _device.Date).GetData();
        }
    }
}
