/*
 * Sends a setpoint scaled to hundredths as a two-byte integer, high byte first, and decodes two
 * signed 16-bit values: PV100 in hundredths and PP100 in tenths.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand180 : HartCommand
    {
        // Attributes
        public float PV100;
        public float PP100;

        int SP;

        public ApisCommand180(Device device, float SP) : base(180, device, AppResources.DrivingAndVariablesRead)
        {
            // The cast truncates toward zero, so 12.345 becomes 1234, which is sent as 0x04 0xD2.
            this.SP = (int)(100 * SP);
        }

        public override byte[] GetData()
        {
            return new byte[] { (byte)(SP >> 8), (byte)(SP & 0xff) };
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 4)
            {
                short ll = (short)((data[0] << 8) | data[1]);
                short pp = (short)((data[2] << 8) | data[3]);
                PV100 = (float)ll / 100;
                // PP100 uses tenths, unlike PV100, so bytes 0x00 0x7B give 12.3.
                PP100 = (float)pp / 10;
                return true;
            }
            return false;
        }
    }
}
