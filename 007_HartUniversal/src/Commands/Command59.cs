/*
 * Writes the number of response preambles as a single byte. When a reply has at least one byte,
 * SetData keeps the echoed count and also copies it into the shared Device's ResponsePreambles, so
 * the device object holds the new setting.
 */
namespace Hart.Universal.Commands
{
    public class Command59 : HartCommand
    {
        private readonly byte _numberOfPreambles;

        public Command59(Device device, byte numberOfPreambles)
            : base(59, device, "Write number of response preambles")
        {
            _numberOfPreambles = numberOfPreambles;
        }

        public override byte[] GetData()
        {
            return new[] {_numberOfPreambles};
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            NumberOfResponsePreambles = data[0];
            Device.ResponsePreambles = NumberOfResponsePreambles;
            return true;
        }

        public byte NumberOfResponsePreambles { get; private set; }
    }
}
