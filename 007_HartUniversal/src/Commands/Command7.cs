/*
 * Reads the loop configuration. A reply of at least two bytes sets PollAddress and
 * LoopCurrentMode, and the address is also copied onto the shared Device.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command7 : HartCommand
    {
        public Command7(Device device)
            : base(7, device, "Read loop configuration")
        {
        }

        public byte PollAddress { get; private set; }

        public LoopCurrentModeCodes LoopCurrentMode { get; private set; }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 2)
            {
                return false;
            }

            PollAddress = data[0];
            Device.PollAddress = data[0];
            LoopCurrentMode = (LoopCurrentModeCodes) data[1];
            return true;
        }
    }
}
