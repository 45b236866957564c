/*
 * Decodes a 12-byte payload: two four-byte temperature floats at offsets 0 and 4, then a
 * big-endian 32-bit cycle counter at offset 8.
 */
using System;
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand203 : HartCommand
    {
        // Attributes
        public float MinimumTemperature;
        public float MaximumTemperature;
        public int CycleCounter;

        public ApisCommand203(Device device) : base(203, device, AppResources.DiagnosticDataRead)
        {

        }

        public override bool SetData(byte[] data)
        {
            byte[] buf = new byte[4];

            if (data.Length >= 12)
            {
                MinimumTemperature = Converters.GetFloat(data, 0);
                MaximumTemperature = Converters.GetFloat(data, 4);
                // The counter bytes are reversed into buf so that BitConverter, on a little-endian
                // host, reads 00 00 00 0A as 10.
                buf[3] = data[8];
                buf[2] = data[9];
                buf[1] = data[10];
                buf[0] = data[11];
                CycleCounter = BitConverter.ToInt32(buf, 0);
                return true;
            }
            return false;
        }
    }
}
