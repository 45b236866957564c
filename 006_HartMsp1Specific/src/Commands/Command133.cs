/*
 * Command 133 sends no request data and reads back the 6-byte local control settings, in the same
 * layout Command132 writes. A reply under 6 bytes returns false and changes nothing.
 */
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command133 : HartCommand
    {
        public Command133(Device device) : base(133, device, "Read Local Control Modes")
        {
        }

        public LcdFlags LcdFlags { get; private set; }

        public byte Contrast { get; private set; }

        public ushort Pin { get; private set; }

        public DeviceVariableCodes DeviceVariable { get; private set; }

        public LcdDisplayDecimalPoint DisplayDecimalPoint { get; private set; }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 6)
            {
                return false;
            }

            LcdFlags = (LcdFlags)data[0];
            Contrast = data[1];
            // Bytes 2 and 3 form the 16-bit PIN, read by the base helper.
            Pin = GetUInt16Value(data, 2);
            DeviceVariable = (DeviceVariableCodes)data[4];
            DisplayDecimalPoint = (LcdDisplayDecimalPoint)data[5];

            return true;
        }
    }
}
