/*
 * Input gain calibration, sent as command 203 using Command202's unit and set point layout.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command203 : Command202
    {
        public Command203(Device device, float setPoint, Universal.Tables.UnitCodes unit) 
            : base(203, device, setPoint, unit, "Input gain calibration")
        { }
    }
}
