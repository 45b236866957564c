/*
 * SV2 zero calibration, using Command202's five-byte request and reply under command number 222.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command222 : Command202
    {
        public Command222(Device device, float setPoint, Universal.Tables.UnitCodes unit) 
            : base(222, device, setPoint, unit, "SV2 zero calibration")
        { }
    }
}
