/*
 * Sends a 16-bit record address and decodes ten four-byte records from a 40-byte payload; each
 * record holds PV and SP as signed 16-bit values in hundredths.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand193 : HartCommand
    {
        // Attributes
        public ushort RecordAddress { get; set; }
        public struct DataRecordStruct
        {
            public float PV;
            public float SP;
        }
        /// <summary>
        /// Entries are overwritten in place; shorter data returns false and keeps the previous
        /// records.
        /// </summary>
        public DataRecordStruct[] DataRecord = new DataRecordStruct[10];

        public ApisCommand193(Device device, ushort RecordAddress) : base(193, device, AppResources.DataMonitoringRead)
        {
            this.RecordAddress = RecordAddress;
        }

        public override byte[] GetData()
        {
            return new byte[] { (byte)(RecordAddress >> 8), (byte)(RecordAddress & 0xff) };
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 40)
            {
                for (int i = 0; i < 10; i++)
                {
                    // Record i starts at offset 4*i, and bytes 0xFF 0x9C decode to -100, giving a
                    // PV of -1.00.
                    short pv = (short)((data[i * 4 + 0] << 8) | data[i * 4 + 1]);
                    short sp = (short)((data[i * 4 + 2] << 8) | data[i * 4 + 3]);
                    DataRecord[i].PV = (float)pv / 100;
                    DataRecord[i].SP = (float)sp / 100;
                }
                return true;
            }
            return false;
        }
    }
}
