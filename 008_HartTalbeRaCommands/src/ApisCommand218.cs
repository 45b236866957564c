/*
 * Writes low and high limit-switch levels with command 218 as two floats in eight bytes, and reads
 * the same layout back from the reply into the same properties.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand218 : HartCommand
    {

        public float LevelLo { get; set; }
        public float LevelHi { get; set; }

        public ApisCommand218(Device device, float LevelLo, float LevelHi) : base(218, device, AppResources.LimitSwitchLevelsWrite) { 
        
            this.LevelLo = LevelLo;
            this.LevelHi = LevelHi;
            
        }

        public override byte[] GetData()
        {
            // Converters.SetFloat places LevelLo in bytes 0–3 and LevelHi in bytes 4–7; SetData
            // reads back with the same offsets.
            byte[] d = new byte[8];
            Converters.SetFloat(this.LevelLo, d, 0);
            Converters.SetFloat(this.LevelHi, d, 4);
            return d;
        }

        public override bool SetData(byte[] data)
        {
            // A reply of eight or more bytes overwrites the levels given to the constructor. A
            // shorter reply leaves them unchanged and returns false.
            if (data.Length >= 8)
            {
                
                this.LevelLo = Converters.GetFloat(data, 0);
                this.LevelHi = Converters.GetFloat(data, 4);


                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
