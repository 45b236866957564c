/*
 * Parses the reply to command 244 into three 16-bit revision numbers and two UTF-8 text fields.
 */
using System;
using System.Text;
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command244 : HartCommand
    {
        public Command244(Device device) : base(244, device, "Read revisions")
        {
        }

        public override bool SetData(byte[] data)
        {
            // The layout is 2+2+2 revision bytes, then 12 text bytes from offset 6 and 7 from
            // offset 18, so 6+12+7 = 25 is the minimum length.
            if (25 > data.Length)
            {
                return false;
            }
            MasterRev = GetUInt16Value(data, 0);
            SlaveRev = GetUInt16Value(data, 2);
            CpuRev = GetUInt16Value(data, 4);

            var utfEncoding = new UTF8Encoding();
            // Decoding a fixed length keeps any padding bytes, such as zeros, as characters in the
            // strings.
            CpuCompileDate = utfEncoding.GetString(data, 6, 12);
            CpuRevDescription = utfEncoding.GetString(data, 18, 7);

            return true;
        }

        public UInt16 MasterRev { get; private set; }
        public UInt16 SlaveRev { get; private set; }
        public UInt16 CpuRev { get; private set; }
        public string CpuCompileDate { get; private set; }
        public string CpuRevDescription { get; private set; }
    }
}
