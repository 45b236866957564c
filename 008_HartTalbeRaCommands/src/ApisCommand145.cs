/*
 * Decodes PvLo and PvHi from the first eight bytes as two four-byte floats, the layout
 * ApisCommand144 writes; shorter data returns false and leaves both unchanged.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand145 : HartCommand
    {
        // Attributes

        public float PvLo;
        public float PvHi;

        // Constructors
        public ApisCommand145(Device device) : base(145, device, AppResources.TravelLimitsRead)
        {
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 8)
            {
                PvLo = Converters.GetFloat(data, 0);
                PvHi = Converters.GetFloat(data, 4);
                return true;
            }
            return false;
        }
    }
}
