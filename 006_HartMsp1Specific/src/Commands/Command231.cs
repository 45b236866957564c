/*
 * Command 231 decodes exactly the first 32 reply bytes as UTF-8 into ProductCode, and a shorter
 * reply returns false. Any filler bytes within those 32 stay in the string as characters.
 */
using System.Text;
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command231 : HartCommand
    {
        public Command231(Universal.Device device) : base(231, device, "Read product code")
        {
        }

        public string ProductCode { get; private set; }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 32)
            {
                return false;
            }

            ProductCode = new UTF8Encoding().GetString(data, 0, 32);

            return true;
        }
    }
}
