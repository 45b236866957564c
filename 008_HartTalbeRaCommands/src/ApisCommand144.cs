/*
 * Packs a lower and an upper travel limit, PvLo and PvHi, as four-byte floats at offsets 0 and 4
 * of an eight-byte payload; SetData decodes the same layout.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand144 : HartCommand
    {
        // Attributes
        public float PvLo { get; set; }
        public float PvHi { get; set; }
        // Constructors
        public ApisCommand144(Device device, float PvLo, float PvHi) : base(144, device, AppResources.TravelLimitsWrite)
        {
            this.PvLo = PvLo;
            this.PvHi = PvHi;
        }

        public override byte[] GetData()
        {
            byte[] buffer = new byte[8];
            Converters.SetFloat(PvLo, buffer, 0);
            Converters.SetFloat(PvHi, buffer, 4);

            return buffer;
        }

        public override bool SetData(byte[] data)
        {
            // Shorter data returns false without touching either limit, so the previous values
            // remain.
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
