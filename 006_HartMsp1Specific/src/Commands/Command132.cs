/*
 * Command 132 writes the local control settings (LCD flags, contrast, PIN, shown device variable,
 * decimal point). The values fixed at construction are packed by GetData into a 6-byte request.
 * SetData reads a reply of the same layout into the properties, which keep their defaults until a
 * reply of at least 6 bytes arrives.
 */
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command132 : HartCommand
    {
        private readonly LcdFlags _lcdFlags;
        private readonly byte _contrast;
        private readonly ushort _pin;
        private readonly DeviceVariableCodes _deviceVariable;
        private readonly LcdDisplayDecimalPoint _displayDecimalPoint;

        public Command132(Device device, LcdFlags lcdFlags, byte contrast, ushort pin, DeviceVariableCodes deviceVariable, LcdDisplayDecimalPoint displayDecimalPoint)
            : base(132, device, "Write Local Control Modes")
        {
            _lcdFlags = lcdFlags;
            _contrast = contrast;
            _pin = pin;
            _deviceVariable = deviceVariable;
            _displayDecimalPoint = displayDecimalPoint;
        }

        public LcdFlags LcdFlags { get; private set; }

        public byte Contrast { get; private set; }

        public ushort Pin { get; private set; }

        public DeviceVariableCodes DeviceVariable { get; private set; }

        public LcdDisplayDecimalPoint DisplayDecimalPoint { get; private set; }

        public override byte[] GetData()
        {
            // Bytes: 0 flags, 1 contrast, 2–3 the 16-bit PIN, 4 the device variable code, 5 the
            // decimal point setting.
            var data = new byte[6];
            data[0] = (byte)_lcdFlags;
            data[1] = _contrast;
            SetUInt16Value(_pin, data, 2);
            data[4] = (byte)_deviceVariable;
            data[5] = (byte)_displayDecimalPoint;

            return data;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 6)
            {
                return false;
            }

            LcdFlags = (LcdFlags)data[0];
            Contrast = data[1];
            // The PIN takes two bytes, so the device variable sits at offset 4 rather than 3.
            Pin = GetUInt16Value(data, 2);
            DeviceVariable = (DeviceVariableCodes)data[4];
            DisplayDecimalPoint = (LcdDisplayDecimalPoint)data[5];

            return true;
        }
    }
}
