/*
 * Sends a fixed four-byte payload and defines no SetData override; GetData returns a new array on
 * every call.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand157 : HartCommand
    {
        // Constructors
        public ApisCommand157(Device device) : base(157, device, AppResources.AutotuneFunction)
        {
        }

        public override byte[] GetData()
        {
            return new byte[] { 65, 85, 84, 79 };
        }
    }
}
