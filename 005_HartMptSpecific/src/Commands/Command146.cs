/*
 * Writes the five input configuration bytes with command 146 and parses the device's reply. The
 * constructor keeps the requested values in private fields. GetData sends them in the same byte
 * order that command 145 reads. SetData fills the public properties from the reply, so those
 * properties show what the device returned, not what was asked for.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command146 : HartCommand
    {
        private readonly InputRanges _inputRange;
        private readonly SensorConnections _sensorConnection;
        private readonly CjcTypes _cjcType;
        private readonly SensorTypes _sensorType;
        private readonly MeasureTypeCodes _measureType;

        public Command146(Device device, InputRanges inputRange, SensorConnections sensorConnection, CjcTypes cjcType, SensorTypes sensorType, MeasureTypeCodes measureType)
            : base(146, device, "Write: InputRange, SensorConnection, CJCType, SensorType, MeasureType")
        {
            _inputRange = inputRange;
            _sensorConnection = sensorConnection;
            _cjcType = cjcType;
            _sensorType = sensorType;
            _measureType = measureType;
        }

        public InputRanges InputRange { get; private set; }
        public SensorConnections SensorConnection { get; private set; }
        public CjcTypes CjcType { get; private set; }
        public SensorTypes SensorType { get; private set; }
        public MeasureTypeCodes MeasureType { get; private set; }

        public override byte[] GetData()
        {
            // Five bytes, one per field, each holding that enum's byte value.
            var data = new byte[5];
            data[0] = (byte)_inputRange;
            data[1] = (byte)_sensorConnection;
            data[2] = (byte)_cjcType;
            data[3] = (byte)_sensorType;
            data[4] = (byte)_measureType;
            return data;
        }

        public override bool SetData(byte[] data)
        {
            // A short reply returns false and leaves the properties at their defaults or at the
            // last values parsed.
            if (data.Length < 5)
            {
                return false;
            }
            InputRange = (InputRanges)data[0];
            SensorConnection = (SensorConnections)data[1];
            CjcType = (CjcTypes)data[2];
            SensorType = (SensorTypes)data[3];
            MeasureType = (MeasureTypeCodes)data[4];
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            // Codes 9 to 12 name the field the device rejected; any other code, such as 8 or 13,
            // gets the base class text.
            switch (status)
            {
                case 9:
                    return "Invalid \"Input range\" value";
                case 10:
                    return "Invalid \"Sensor connection\" value";
                case 11:
                    return "Invalid \"CJC type\" value";
                case 12:
                    return "Invalid \"Sensor type\" value";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
