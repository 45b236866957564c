/*
 * Command 123 sends no request data and decodes a fixed 48-byte reply into twelve readings: eight
 * floats, then four 32-bit counters. The base class helpers read each one at its own fixed offset.
 */
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command123 : HartCommand
    {
        public Command123(Device device) : base(123, device, "Read Some Service Variables")
        {
        }

        public float HubCpuTempMeas { get; private set; }

        public float LoopCurrentMeas { get; private set; }

        public float LoopCurrentError { get; private set; }

        public float HubArefMeas { get; private set; }

        public float HubVrefMeas { get; private set; }

        public float HubAvccCalc { get; private set; }

        public float Pt1AvccMeas { get; private set; }

        public float Pt2AvccMeas { get; private set; }

        public uint Pt1MsgRxCnt { get; private set; }

        public uint Pt1MsgTxCnt { get; private set; }

        public uint Pt2MsgRxCnt { get; private set; }

        public uint Pt2MsgTxCnt { get; private set; }

        public override bool SetData(byte[] data)
        {
            // 48 = 8 floats × 4 bytes + 4 counters × 4 bytes. A shorter reply is rejected before
            // any property changes, so the earlier values survive.
            if (data.Length < 48)
            {
                return false;
            }

            HubCpuTempMeas = GetFloatValue(data, 0);
            LoopCurrentMeas = GetFloatValue(data, 4);
            LoopCurrentError = GetFloatValue(data, 8);
            HubArefMeas = GetFloatValue(data, 12);
            HubVrefMeas = GetFloatValue(data, 16);
            HubAvccCalc = GetFloatValue(data, 20);
            Pt1AvccMeas= GetFloatValue(data, 24);
            Pt2AvccMeas = GetFloatValue(data, 28);
            // The counters start at offset 32, right after the eight floats at bytes 0 to 31.
            Pt1MsgRxCnt = GetUInt32Value(data, 32);
            Pt1MsgTxCnt = GetUInt32Value(data, 36);
            Pt2MsgRxCnt = GetUInt32Value(data, 40);
            Pt2MsgTxCnt = GetUInt32Value(data, 44);

            return true;
        }
    }
}
