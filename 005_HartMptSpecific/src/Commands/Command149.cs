/*
 * Runs the same row-edit logic as Command148 under command number 149, with its own description.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command149 : Command148
    {
        public Command149(Device device, UserTableOpCodes opCode, byte index, float x, float y) 
            : base(149, device, opCode, index, x, y, "Edit input linearization table")
        { }
    }
}
