/*
 * Decodes an unsigned 16-bit PO and, when at least four bytes arrive, a signed 16-bit PPO, each
 * with the first byte high.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand200 : HartCommand
    {
        // Attributes
        public ushort PO;
        public short PPO;

        public ApisCommand200(Device device) : base(200, device, AppResources.ReadPO)
        {

        }


        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                PO = (ushort)((data[0] << 8) | data[1]);
                // With only two or three bytes, PPO is not written and keeps its earlier value,
                // which is zero on a new instance.
                if (data.Length >= 4)
                {
                    PPO = (short)((data[2] << 8) | data[3]);

                }
                return true;
            }
            return false;
        }
    }

}
