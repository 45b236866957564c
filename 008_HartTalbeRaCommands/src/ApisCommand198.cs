/*
 * Decodes a six-byte payload: an unsigned 16-bit POmax, first byte high, then a four-byte float
 * PVmax at offset 2; shorter data returns false.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand198 : HartCommand
    {
        // Attributes
        public ushort POmax;
        public float PVmax;

        public ApisCommand198(Device device) : base(198, device, AppResources.WritePVmax)
        {

        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 6)
            {
                POmax = (ushort)((data[0] << 8) | data[1]);
                PVmax = Converters.GetFloat(data, 2);
                return true;
            }
            return false;
        }
    }
}
