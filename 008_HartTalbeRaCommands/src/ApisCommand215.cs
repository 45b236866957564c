/*
 * Sends command 215 with a constant four-byte payload that is the same on every call; the class
 * overrides no reply parsing.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand215 : HartCommand
    {

        public ApisCommand215(Device device) : base(215, device, AppResources.ForcedDiagFunction) { }

        public override byte[] GetData()
        {
            return new byte[]{0x44,0x49,0x41,0x47};
        }
    }
}
