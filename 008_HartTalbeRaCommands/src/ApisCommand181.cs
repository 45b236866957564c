/*
 * Sends two 16-bit values, high byte first, a record count and then a sampling value, and
 * precomputes DataRecordSamplingTime as the sampling value divided by 1000.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand181 : HartCommand
    {
        // Attributes
        public ushort RequestDataRecords { get; set; }
        public ushort KSamplingTime { get; set; }
        public float DataRecordSamplingTime { get; set; }

        public ApisCommand181(Device device, ushort RequestDataRecords, ushort KSamplingTime) : base(181, device, AppResources.DataMonitoringStart)
        {
            this.RequestDataRecords = RequestDataRecords;
            this.KSamplingTime = KSamplingTime;
            // Float division keeps the fraction, so a KSamplingTime of 250 yields 0.25; this value
            // is set only here and is not sent.
            DataRecordSamplingTime = (float)KSamplingTime / 1000;
        }

        public override byte[] GetData()
        {
            return new byte[] { (byte)(RequestDataRecords >> 8), (byte)(RequestDataRecords & 0xff),
                    (byte)(KSamplingTime >> 8), (byte)(KSamplingTime & 0xff) };
        }
    }
}
