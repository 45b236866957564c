/*
 * Defines only command number 206 and its label, without payload or parsing overrides.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand206 : HartCommand
    {
        // Constructors
        public ApisCommand206(Device device) : base(206, device, AppResources.EventHistoryClear)
        {
        }
    }

}
