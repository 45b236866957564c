/*
 * Command 122 copies the first 12 reply bytes, unparsed, into Raw. A shorter reply returns false
 * and leaves Raw unchanged, and any extra bytes are ignored.
 */
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command122 : HartCommand
    {
        public Command122(Device device) : base(122, device, "Read Device Info")
        {
        }

        public byte[] Raw { get; } = new byte[12];

        public override bool SetData(byte[] data)
        {
            if (data.Length < 12)
            {
                return false;
            }

            System.Array.Copy(data, Raw, 12);

            return true;
        }
    }
}
