/*
 * Writes two reverse flags as one byte each, 1 for true and 0 for false, in the order RevIN then
 * RevOUT; SetData parses the same two bytes, treating any nonzero value as true.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand143 : HartCommand
    {
        // Attributes
        public bool RevIN { get; set; }
        public bool RevOUT { get; set; }
        // Constructors
        public ApisCommand143(Device device, bool RevIN, bool RevOUT) : base(143, device, AppResources.WriteReverseParameters)
        {
            this.RevIN = RevIN;
            this.RevOUT = RevOUT;
        }

        public override byte[] GetData()
        {
            byte[] buffer = new byte[2];
            // Only 0 and 1 are ever written, while parsing accepts any nonzero byte, so a received
            // 0xFF reads the same as the 1 written here.
            if (RevIN) buffer[0] = 1;
            else buffer[0] = 0;
            if (RevOUT) buffer[1] = 1;
            else buffer[1] = 0;
            return buffer;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                if (data[0] == 0)
                    RevIN = false;
                else
                    RevIN = true;
                if (data[1] == 0)
                    RevOUT = false;
                else
                    RevOUT = true;
                return true;
            }
            return false;
        }
    }
}
