/*
 * Decodes a signed 16-bit PressBias, first byte high, from the first two bytes, so 0xFF 0xFE gives
 * -2; shorter data returns false.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand210 : HartCommand
    {
        // Attributes
        public short PressBias;

        public ApisCommand210(Device device) : base(210, device, AppResources.WritePressBias)
        {

        }


        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                PressBias = (short)((data[0] << 8) | data[1]);
                return true;
            }
            return false;
        }
    }
}
