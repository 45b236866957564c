/*
 * Sets the bits of mask in the caller's flags when set is true and clears them otherwise, e.g.
 * 0101 with mask 0011 cleared gives 0100.
 */
using Hart.Msp1Specific.Commands;

namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    public static class Extensions
    {
        public static void SetFlag(ref LcdFlags flags, LcdFlags mask, bool set)
        {
            if (set)
                flags |= mask;
            else
                flags &= ~mask;
        }
    }
}
