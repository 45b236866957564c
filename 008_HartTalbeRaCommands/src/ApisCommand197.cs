/*
 * Decodes a six-byte payload: an unsigned 16-bit POmin, first byte high, then a four-byte float
 * PVmin at offset 2; shorter data returns false.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand197 : HartCommand
    {
        // Attributes
        public ushort POmin;
        public float PVmin;

        public ApisCommand197(Device device) : base(197, device, AppResources.WritePVmin)
        {

        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 6)
            {
                POmin = (ushort)((data[0] << 8) | data[1]);
                PVmin = Converters.GetFloat(data, 2);
                return true;
            }
            return false;
        }
    }
}
