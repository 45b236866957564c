/*
 * Reads the digital filter enable mask from the first byte of the reply to command 214.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command214 : HartCommand
    {
        private readonly Device _device;

        public Command214(Device device) : base(214, device, "Odczyt maski filtrów cyfrowych")
        {
            _device = device;
        }

        public override bool SetData(byte[] data)
        {
            if (1 > data.Length)
            {
                return false;
            }
            // The cast keeps any unnamed bits, so test the flags with & rather than ==.
            DigitalFiltersMask = (DigitalFiltersEnableMask) (data[0]);
            return true;
        }

        public DigitalFiltersEnableMask DigitalFiltersMask { get; private set; }
    }
}
