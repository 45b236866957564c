/*
 * Reuses all of Command0's handling under command number 73.
 */
namespace Hart.Universal.Commands
{
    public class Command73 : Command0
    {
        public Command73(Device device)
            : base(73, device, "Find device")
        {
        }
    }
}
