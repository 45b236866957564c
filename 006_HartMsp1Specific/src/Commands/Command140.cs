/*
 * Command 140 sends no request data and reads the Dv0Sub setting from the first reply byte. An
 * empty reply returns false and leaves the property unchanged.
 */
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command140 : HartCommand
    {
        public Command140(Universal.Device device) : base(140, device, "Read Differential Pressure Variable Configuration")
        {
        }

        public Dv0Sub Dv0Sub { get; private set; }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            Dv0Sub = (Dv0Sub)data[0];

            return true;
        }
    }
}
