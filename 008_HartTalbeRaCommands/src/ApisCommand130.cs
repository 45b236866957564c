/*
 * Reads two clamp flags from the first two data bytes, where any nonzero byte means true; payloads
 * shorter than two bytes return false and leave both flags unchanged.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand130 : HartCommand
    {
        // Attributes
        public bool ClampL;
        public bool ClampH;

        // Constructors
        public ApisCommand130(Device device) : base(130, device, AppResources.ReadClampParameters)
        {

        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                // Byte 0 maps to ClampL and byte 1 to ClampH, the same layout ApisCommand142
                // writes.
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
