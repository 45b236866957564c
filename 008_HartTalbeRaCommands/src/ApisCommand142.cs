/*
 * Writes two clamp flags as one byte each, 1 for true and 0 for false, in the order ClampL then
 * ClampH; SetData parses the same two bytes, treating any nonzero value as true.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand142 : HartCommand
    {
        // Attributes
        public bool ClampL { get; set; }
        public bool ClampH { get; set; }
        // Constructors
        public ApisCommand142(Device device, bool ClampL, bool ClampH) : base(142, device, AppResources.WriteClampParameters)
        {
            this.ClampL = ClampL;
            this.ClampH = ClampH;
        }

        public override byte[] GetData()
        {
            byte[] buffer = new byte[2];
            if (ClampL) buffer[0] = 1;
            else buffer[0] = 0;
            if (ClampH) buffer[1] = 1;
            else buffer[1] = 0;
            return buffer;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                // Parsing accepts any nonzero byte as true, so a received 0xFF reads the same as
                // the 1 that GetData writes.
                if (data[0] == 0)
                    ClampL = false;
                else
                    ClampL = true;
                if (data[1] == 0)
                    ClampH = false;
                else
                    ClampH = true;
                return true;
            }
            return false;
        }
    }

}
