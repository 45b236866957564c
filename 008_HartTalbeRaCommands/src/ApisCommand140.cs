/*
 * Holds six PID values and packs them into a 24-byte payload of four-byte floats, Kp, Ti, Td,
 * Tf/10, Kd and Ka at offsets 0 to 20; SetData parses the same layout back, so values round-trip.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand140 : HartCommand
    {
        // Attributes
        public float Kp { get; set; }
        public float Ti { get; set; }
        public float Td { get; set; }
        public float Tf { get; set; }
        public float Ka { get; set; }
        public float Kd { get; set; }
        // Constructors
        public ApisCommand140(Device device, float Kp, float Ti, float Td, float Tf, float Kd, float Ka) : base(140, device, AppResources.WritePIDparameters)
        {
            this.Kp = Kp;
            this.Ti = Ti;
            this.Td = Td;
            this.Tf = Tf;

            // The constructor takes Kd before Ka, but the wire order is Kd at offset 16 and Ka at
            // 20, so the order of these assignments has no effect on the layout.
            this.Ka = Ka;
            this.Kd = Kd;
        }

        public override byte[] GetData()
        {
            byte[] buffer = new byte[24];
            Converters.SetFloat(Kp, buffer, 0);
            Converters.SetFloat(Ti, buffer, 4);
            Converters.SetFloat(Td, buffer, 8);
            // Tf is sent divided by ten, so 2.5 goes out as 0.25, and SetData multiplies by ten to
            // restore it.
            Converters.SetFloat(Tf / 10f, buffer, 12);
            Converters.SetFloat(Kd, buffer, 16);
            Converters.SetFloat(Ka, buffer, 20);

            return buffer;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 24)
            {
                Kp = Converters.GetFloat(data, 0);
                Ti = Converters.GetFloat(data, 4);
                Td = Converters.GetFloat(data, 8);
                Tf = 10 * Converters.GetFloat(data, 12);
                Kd = Converters.GetFloat(data, 16);
                Ka = Converters.GetFloat(data, 20);
                return true;
            }
            return false;
        }
    }
}
