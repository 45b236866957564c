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
            // Only revisions below 7 check length here; for 7 and above the length test comes
            // after data[0] has already been read.
            if (_device.HartProtocolMajorRevision < 7 && data.Length < 1)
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

            // The address is stored before the revision 7 checks, so a later failure still leaves
            // it changed.
            _device.Device.PollAddress = data[0];

            //exit if less then HART7
            if (_device.HartProtocolMajorRevision < 7)
            {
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
