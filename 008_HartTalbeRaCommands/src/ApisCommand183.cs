/*
 * Sends a 16-bit record address and decodes ten fixed eight-byte records from an 80-byte payload
 * into DataRecord.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand183 : HartCommand
    {
        // Attributes
        public ushort RecordAddress { get; set; }
        public struct DataRecordStruct
        {
            public float PV;
            public float SP;
            public float PP;
            public float PT;
        }
        /// <summary>
        /// The array is allocated once with ten entries and overwritten in place by each successful
        /// SetData; a failed parse leaves the earlier records.
        /// </summary>
        public DataRecordStruct[] DataRecord = new DataRecordStruct[10];

        public ApisCommand183(Device device, ushort RecordAddress) : base(183, device, AppResources.DataMonitoringRead)
        {
            this.RecordAddress = RecordAddress;
        }

        public override byte[] GetData()
        {
            return new byte[] { (byte)(RecordAddress >> 8), (byte)(RecordAddress & 0xff) };
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 80)
            {
                for (int i = 0; i < 10; i++)
                {
                    short pv = (short)((data[i * 8 + 0] << 8) | data[i * 8 + 1]);
                    short sp = (short)((data[i * 8 + 2] << 8) | data[i * 8 + 3]);
                    // The wire order is PV, SP, PT, PP, which differs from the struct's field
                    // order, so offsets 4 and 6 map to PT and PP.
                    short pt = (short)((data[i * 8 + 4] << 8) | data[i * 8 + 5]);
                    short pp = (short)((data[i * 8 + 6] << 8) | data[i * 8 + 7]);
                    DataRecord[i].PV = (float)pv / 100;
                    DataRecord[i].SP = (float)sp / 100;
                    // PP is scaled by 8/100 and PT by 1/10, so a pp of 125 gives 10.0 and a pt of
                    // 235 gives 23.5.
                    DataRecord[i].PP = 8f * pp / 100;
                    DataRecord[i].PT = (float)pt / 10;
                }
                return true;
            }

            return false;
        }
    }
}
