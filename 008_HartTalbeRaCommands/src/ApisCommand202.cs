/*
 * Sends one address byte and decodes ten 32-bit temperature histogram counts from a 40-byte
 * payload.
 */
using System;
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand202 : HartCommand
    {
        // Attributes
        public byte Part40Address;

        public int[] HistogramData = new int[10];

        public enum HistogramType : byte
        {
            HistogramTP1,
            HistogramTP2,
            HistogramTP3
        }

        public ApisCommand202(Device device, byte Part40Address) : base(202, device, AppResources.HistogramTPRead)
        {
            this.Part40Address = Part40Address;
        }

        public override byte[] GetData()
        {
            return new byte[] { Part40Address };
        }

        public override bool SetData(byte[] data)
        {
            // One scratch buffer is reused for every count; reversing each four-byte group lets
            // BitConverter read big-endian data on a little-endian host.
            byte[] buf = new byte[4];

            // Shorter data returns false, and HistogramData keeps its prior counts.
            if (data.Length >= 10 * 4)
            {
                for (int i = 0; i < 10; i++)
                {
                    buf[3] = data[0 + i * 4];
                    buf[2] = data[1 + i * 4];
                    buf[1] = data[2 + i * 4];
                    buf[0] = data[3 + i * 4];
                    // For example, bytes 00 00 01 00 decode to 256.
                    HistogramData[i] = BitConverter.ToInt32(buf, 0);
                }
                return true;
            }
            return false;
        }
    }

}
