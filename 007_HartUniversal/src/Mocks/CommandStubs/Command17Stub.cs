/*
 * Handles a message write by decoding the request with Commands.Command12, and echoes the stored
 * message in Commands.Command17's layout.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command17Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command17Stub(DeviceStub device) :
            base(17, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            var command = new Commands.Command12(_device.Device);
            // The stub's message changes only when that decode succeeds; a failed parse leaves it
            // as it was.
            bool doSet = command.SetData(data);
            if (doSet)
            {
                _device.Message = command.Message;
            }
            return doSet;
        }
        public override byte[] GetData()
        {
            return new Commands.Command17(_device.Device, _device.Message).GetData();
        }
    }
}
