/*
 * Implements extended commands, which travel inside command 31 with a 16-bit extended command
 * number at the front of the data. Subclasses supply only the payload after those two bytes,
 * through OnGetData and OnSetData.
 */
using System.Linq;

namespace Hart.Universal
{
    public abstract class Hart7ExtendedCommand : HartCommand
    {
        protected Hart7ExtendedCommand(ushort cmdNo, Device device, string description)
        : base(31, device, description)
        {
            ExtCmdNo = cmdNo;
        }
 
        public ushort ExtCmdNo { get; }
 
        public override byte[] GetData()
        {
            byte[] cmd = Reverse(System.BitConverter.GetBytes(ExtCmdNo));
            byte[] data = OnGetData();
            return cmd.Concat(data).ToArray();
        }
 
        public override bool SetData(byte[] data)
        {
            if(data.Length < 2) return false;
 
            // On a little-endian host this reads the first two bytes most significant first. A
            // response for a different extended number is rejected before OnSetData sees the
            // payload.
            if(System.BitConverter.ToUInt16(new[] {data[1], data[0]}, 0) != ExtCmdNo) return false;
 
            return OnSetData(data.Skip(2).ToArray());
        }
 
        protected virtual byte[] OnGetData()
        {
            return new byte[0];
        }
 
 
        protected virtual bool OnSetData(byte[] data)
        {
            return true;
        }
    }
}
