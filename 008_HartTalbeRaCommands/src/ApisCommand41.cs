/*
 * Defines only command number 41 and its label, with no payload overrides.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand41 : HartCommand
    {
        public ApisCommand41(Device device) : base(41, device, AppResources.StrokeFunction)
        {
        }
    }
}
