/*
 * Reads a single float from the reply to command 212. A reply shorter than four bytes returns
 * false, and bytes after the first four are ignored.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command212 : HartCommand
    {
        private readonly Device _device;

        public Command212(Device device) : base(212, device, "Odczyt współczynnika filtru progowego")
        {
            _device = device;
        }

        public override bool SetData(byte[] data)
        {
            if (4 > data.Length)
            {
                return false;
            }
            FilterThreshold = GetFloatValue(data, 0);
            return true;
        }

        public float FilterThreshold { get; private set; }
    }
}
