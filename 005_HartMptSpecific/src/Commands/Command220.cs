/*
 * SV1 zero calibration, sent as command 220 using Command202's unit and set point bytes.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command220 : Command202
    {
        public Command220(Device device, float setPoint, Universal.Tables.UnitCodes unit) 
            : base(220, device, setPoint, unit, "SV1 zero calibration")
        { }
    }
}
