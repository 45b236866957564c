/*
 * Defines only command number 204 and its label, with no payload overrides.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand204 : HartCommand
    {
        public ApisCommand204(Device device) : base(204, device, AppResources.HistogramClear)
        {
        }
    }
}
