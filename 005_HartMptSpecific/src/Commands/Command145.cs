/*
 * Reads the device's input configuration from the five-byte reply to command 145, with one enum
 * per byte in a fixed order.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command145 : HartCommand
    {
        public Command145(Device device) : base(145, device, "Read: InputRange, SensorConnection, CJCType, SensorType, MeasureType")
        {
        }

        public InputRanges InputRange { get; private set; }
        public SensorConnections SensorConnection { get; private set; }
        public CjcTypes CjcType { get; private set; }
        public SensorTypes SensorType { get; private set; }
        public MeasureTypeCodes MeasureType { get; private set; }

        public override bool SetData(byte[] data)
        {
            // A reply shorter than five bytes returns false and leaves the properties unchanged;
            // bytes after the fifth are ignored.
            if (data.Length < 5)
            {
                return false;
            }
            // The casts do not check the enums, so a byte the enum does not list is kept as a
            // value with no name.
            InputRange = (InputRanges)data[0];
            SensorConnection = (SensorConnections)data[1];
            CjcType = (CjcTypes)data[2];
            SensorType = (SensorTypes)data[3];
            MeasureType = (MeasureTypeCodes)data[4];
            return true;
        }
    }
}
