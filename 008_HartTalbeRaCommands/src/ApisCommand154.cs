/*
 * Sends a fixed six-byte payload and defines no SetData override; GetData returns a new array on
 * every call.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand154 : HartCommand
    {
        // Constructors
        public ApisCommand154(Device device) : base(154, device, AppResources.ActuatorFill)
        {
        }

        public override byte[] GetData()
        {
            return new byte[] { 67, 72, 65, 82, 71, 69 };
        }
    }
}
