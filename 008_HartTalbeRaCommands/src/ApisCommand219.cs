/*
 * Reads limit-switch levels with command 219: two floats from bytes 0–7, plus an optional enable
 * byte at index 8.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand219 : HartCommand
    {

        public float LevelLo;
        public float LevelHi;
        public bool LimitSwitchEnabled;
        public ApisCommand219(Device device) : base(219, device, AppResources.LimitSwitchLevelsRead) { }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 8)
            {
                
                this.LevelLo = Converters.GetFloat(data, 0);
                this.LevelHi = Converters.GetFloat(data, 4);
                // The length test comes first, so data[8] is never read out of range. An 8-byte
                // reply gives false, and a 9-byte reply with byte 8 equal to 1, or any other
                // nonzero value, gives true.
                if (data.Length < 9 || data[8] == 0)
                {
                    this.LimitSwitchEnabled = false;
                }
                else
                {
                    this.LimitSwitchEnabled = true;
                }
                



                return true;
            }
            else
            {
                // With fewer than eight bytes no field changes, including LimitSwitchEnabled.
                return false;
            }
        }
    }
}
