/*
 * Command 223 carries SV2 gain calibration using Command202's unit and float layout.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command223 : Command202
    {
        public Command223(Device device, float setPoint, Universal.Tables.UnitCodes unit)
            : base(223, device, setPoint, unit, "SV2 gain calibration")
        { }
    }
}
