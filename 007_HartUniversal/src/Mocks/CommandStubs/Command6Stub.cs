using Hart.Universal.Tables;

namespace Hart.Universal.Mocks.CommandStubs
{
    /// <summary>
    /// Poll address write; the rules depend on the protocol major revision.
    /// </summary>
    internal class Command6Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command6Stub(DeviceStub device) :
            base(6, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            // Every revision needs at least the address byte; revision 7 and above check the
            // second byte further down.
            if (data.Length < 1)
            {
                return false; //too short request
            }

            //poll address range check
            if (_device.HartProtocolMajorRevision < 7 && data[0] > 0xf)
            {
                // Status 0x02 marks an invalid poll address; addresses up to 0x0F are accepted
                // before revision 7.
                _device.CommandStatus = 0x02;
                return false;
            }

            // The address is stored only once every check for the revision has passed.

            //exit if less then HART7
            if (_device.HartProtocolMajorRevision < 7)
            {
                _device.Device.PollAddress = data[0];
                return true;
            }

            if (data.Length < 2)
            {
                return false; //too short request
            }

            //poll address range check
            if (data[0] > 0x1f)
            {
                _device.CommandStatus = 0x02;
                return false;
            }

            _device.Device.PollAddress = data[0];
            _device.LoopCurrentMode = (LoopCurrentModeCodes)data[1];
            return true;
        }
        /// <summary>
        /// Revision 7 and above add the loop current mode byte; older revisions reply with the
        /// address only.
        /// </summary>
        public override byte[] GetData()
        {
            if (_device.HartProtocolMajorRevision >= 7)
            {
                return new byte[] { _device.PollAddress, (byte)_device.LoopCurrentMode };
            }
            return new byte[] { _device.PollAddress };
        }
    }
}
