/*
 * Reads six PID tuning values from a 24-byte payload as four-byte floats, taking each group most
 * significant byte first through Converters.GetFloat.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand128 : HartCommand
    {
        // Attributes
        public float Kp;
        public float Ti;
        public float Td;
        public float Tf;
        public float Kd;
        public float Ka;

        // Constructors
        public ApisCommand128(Device device) : base(128, device, AppResources.ReadPIDparameters)
        {
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 24)
            {
                Kp = Converters.GetFloat(data, 0);
                Ti = Converters.GetFloat(data, 4);
                Td = Converters.GetFloat(data, 8);
                // The stored value is ten times the wire value, so a wire value of 0.25 becomes Tf
                // = 2.5; ApisCommand140 divides by 10 when writing.
                Tf = 10 * Converters.GetFloat(data, 12);
                Kd = Converters.GetFloat(data, 16);
                Ka = Converters.GetFloat(data, 20);
                return true;
            }

            // Shorter data returns false and leaves every field unchanged.
            return false;
        }
    }

}
