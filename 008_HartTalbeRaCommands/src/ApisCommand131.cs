/*
 * Reads two reverse flags, RevIN from byte 0 and RevOUT from byte 1, treating any nonzero byte as
 * true; payloads shorter than two bytes return false and leave both flags unchanged.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand131 : HartCommand
    {
        // Attributes
        public bool RevIN;
        public bool RevOUT;

        public ApisCommand131(Device device) : base(131, device, AppResources.ReadReversParameters)
        {

        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                if (data[0] == 0)
                    RevIN = false;
                else
                    RevIN = true;
                if (data[1] == 0)
                    RevOUT = false;
                else
                    RevOUT = true;
                return true;
            }

            return false;
        }
    }
}
