/*
 * Sends a fixed seven-byte payload and defines no SetData override; GetData returns a new array on
 * every call.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand152 : HartCommand
    {
        // Constructors
        public ApisCommand152(Device device) : base(152, device, AppResources.ActuatorVent)
        {
        }

        public override byte[] GetData()
        {
            return new byte[] { 68, 67, 72, 65, 82, 71, 69 };
        }
    }
}
