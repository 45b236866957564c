/*
 * Defines only command number 156 and its label, with no payload or parsing overrides.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand156 : HartCommand
    {
        public ApisCommand156(Device device) : base(156, device, AppResources.StrokeAutoFunctionExit)
        {

        }
    }
}
