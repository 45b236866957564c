/*
 * Carries two pressure floats, PressA and PressB, packed into an eight-byte payload at offsets 0
 * and 4 with Converters.SetFloat; SetData reads the same layout back and rejects anything shorter
 * than eight bytes.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand141 : HartCommand
    {
        // Attributes
        public float PressA { get; set; }
        public float PressB { get; set; }
        // Constructors
        public ApisCommand141(Device device, float PressA, float PressB) : base(141, device, AppResources.WritePressParameters)
        {
            this.PressA = PressA;
            this.PressB = PressB;
        }

        public override byte[] GetData()
        {
            // Eight bytes hold exactly two four-byte floats.
            byte[] buffer = new byte[8];
            Converters.SetFloat(PressA, buffer, 0);
            Converters.SetFloat(PressB, buffer, 4);

            return buffer;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 8)
            {
                PressA = Converters.GetFloat(data, 0);
                PressB = Converters.GetFloat(data, 4);
                return true;
            }
            return false;
        }
    }
}
