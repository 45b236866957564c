/*
 * Writes a one-byte filter mask with command 215 and reads the echoed byte back into
 * DigitalFilterThreshold.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command215 : HartCommand
    {
        private readonly DigitalFiltersEnableMask _digitalFiltersMask;

        public Command215(Device device, DigitalFiltersEnableMask digitalFiltersMask) 
            : base(215, device, "Wpis maski filtrów cyfrowych")
        {
            _digitalFiltersMask = digitalFiltersMask;
        }

        public override byte[] GetData()
        {
            var data = new byte[1];
            // The whole byte goes out as given, including any bits the enum does not name.
            data[0] = (byte)_digitalFiltersMask;
            return data;
        }

        public override bool SetData(byte[] data)
        {
            // An empty reply returns false and leaves the property unchanged.
            if (1 > data.Length)
            {
                return false;
            }
            DigitalFilterThreshold = (DigitalFiltersEnableMask)(data[0]);
            return true;
        }

        public DigitalFiltersEnableMask DigitalFilterThreshold { get; set; }
    }
}
