/*
 * Decodes a 16-bit status word, first byte high, and derives PressureSensor from two of its bits.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand151 : HartCommand
    {
        // Attributes
        public int SoftwareStatusWord;
        public bool PressureSensor;

        // Constructors
        public ApisCommand151(Device device) : base(151, device, AppResources.CalibrationStatusRead)
        {

        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                SoftwareStatusWord = (data[0] << 8) | data[1];
                // Bit[4] is 0x10 and Bit[5] is 0x20, so PressureSensor is true only when both are
                // set: a word of 0x0030 gives true and 0x0010 gives false.
                PressureSensor = Converters.int2bool(SoftwareStatusWord & Converters.bitConstans.Bit[4]) && Converters.int2bool(SoftwareStatusWord & Converters.bitConstans.Bit[5]);

                return true;
            }
            return false;
        }
    }
}
