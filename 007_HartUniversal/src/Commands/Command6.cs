/*
 * Writes a device's polling address and loop current mode, and mirrors the echoed address onto the
 * shared Device. Requested values live in the read-only properties, and echoed values go to
 * PollAddress and LoopCurrentMode.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command6 : HartCommand
    {
        public Command6(Device device, byte pollAddress, LoopCurrentModeCodes loopCurrentMode)
            : base(6, device, "Write polling address")
        {
            // Addresses run from 0 to 31 (0x1F); a value of 32 or more throws before any payload
            // is built.
            if (pollAddress > 0x1F)
            {
                throw new System.ArgumentException(nameof(pollAddress));
            }

            RequestedPollAddress = pollAddress;
            RequestedLoopCurrentMode = loopCurrentMode;
        }

        public byte RequestedPollAddress { get; }

        public byte PollAddress { get; private set; }

        public LoopCurrentModeCodes RequestedLoopCurrentMode { get; }

        public LoopCurrentModeCodes LoopCurrentMode { get; private set; }

        public override byte[] GetData()
        {
            // A device that reports protocol revision 5 gets only the address byte; any other
            // revision also gets the loop current mode byte.
            return Device.HartProtocolMajorRevision == HartProtocolMajorRevisionCodes.HartProtocolRevision5 ?
                new[] {RequestedPollAddress} :
                new[] { RequestedPollAddress, (byte)RequestedLoopCurrentMode };
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            PollAddress = data[0];
            Device.PollAddress = data[0];
            // A one-byte reply is accepted as complete, and LoopCurrentMode then keeps its earlier
            // value.
            if (data.Length < 2)
            {
                return true;
            }

            LoopCurrentMode = (LoopCurrentModeCodes) data[1];
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 2:
                    return "Invalid Poll Address Selection";

                case 12:
                    return "Invalid Mode Selection";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
