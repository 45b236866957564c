/*
 * Command 221 sends Command202's layout for SV1 gain calibration and shares its status texts.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command221 : Command202
    {
        public Command221(Device device, float setPoint, Universal.Tables.UnitCodes unit)
            : base(221, device, setPoint, unit, "SV1 gain calibration")
        { }
    }
}
