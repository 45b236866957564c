/*
 * Command 137 requests the registers of one transducer by sending its index as a single byte. It
 * decodes a 35-byte reply: the echoed index, five floats, four 16-bit words and a 6-byte Id.
 */
using System;
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command137 : HartCommand
    {
        private readonly TransducerIndex _transducer;

        /// <summary>
        /// The name shows the index as a number, so Pt2 gives "(#1)".
        /// </summary>
        public Command137(Device device, TransducerIndex transducer) : base(137, device, $"Read Selected Transducer Registers (#{(int)(byte)transducer})")
        {
            _transducer = transducer;
        }

        public TransducerIndex Transducer { get; private set; }

        public float LTL { get; private set; }

        public float UTL { get; private set; }

        public float CompTempHi { get; private set; }

        public float CompTempLo { get; private set; }

        public float Damping { get; private set; }

        public ushort MbReplyDelay { get; private set; }

        public ushort HardVer { get; private set; }

        public ushort SoftVer { get; private set; }

        public ushort Addr { get; private set; }

        public byte[] Id { get; } = new byte[6];

        public override byte[] GetData()
        {
            return new[] { (byte)_transducer };
        }

        public override bool SetData(byte[] data)
        {
            // 35 = 1 + 5×4 + 4×2 + 6; a shorter reply returns false before any property changes.
            if (data.Length < 35)
            {
                return false;
            }

            Transducer = (TransducerIndex)data[0];
            // The upper limit comes first in the reply, at offset 1, and the lower limit follows
            // at offset 5, the reverse of the property order.
            UTL = GetFloatValue(data, 1);
            LTL = GetFloatValue(data, 5);
            CompTempHi = GetFloatValue(data, 9);
            CompTempLo = GetFloatValue(data, 13);
            Damping = GetFloatValue(data, 17);
            MbReplyDelay = GetUInt16Value(data, 21);
            HardVer = GetUInt16Value(data, 23);
            SoftVer = GetUInt16Value(data, 25);
            Addr = GetUInt16Value(data, 27);
            Array.Copy(data, 29, Id, 0, 6);

            return true;
        }
    }
}
