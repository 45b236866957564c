/*
 * Defines only command number 155 and its label, with no payload or parsing overrides.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand155 : HartCommand
    {
        // Constructors
        public ApisCommand155(Device device) : base(155, device, AppResources.VentFillExit)
        {

        }
    }
}
