/*
 * Returns the 28-byte information block for the variable code chosen by the last SetData, filling
 * fields from DeviceVariableInformation and letting the per-variable unit and damping maps take
 * precedence.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command54Stub : HartCommand
    {
        private readonly DeviceStub _device;
        /// <summary>
        /// Stays 0 until a request selects a code.
        /// </summary>
        private byte _variableCode;
        public Command54Stub(DeviceStub device) :
            base(54, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            // Only the first byte is used; an empty request changes nothing.
            if (data.Length != 0)
            {
                _variableCode = data[0];
                return true;
            }
            return false;
        }
        public override byte[] GetData()
        {
            // An unknown code falls back to a default-constructed record rather than failing.
            DeviceVariableInformation vinf = new DeviceVariableInformation();
            if (_device.DeviceVariableInformation.ContainsKey(_variableCode))
            {
                vinf = _device.DeviceVariableInformation[_variableCode];
            }
            // Code at 0, then serial at 1 to 3, unit at 4, upper and lower limits at 5 and 9,
            // damping at 13, minimum span at 17, classification at 21, family at 22, acquisition
            // period at 23 to 26 and properties at 27.
            byte[] data = new byte[28];
            data[0] = _variableCode;
            Set24BitUInt(vinf.DeviceVariableTransducerSerialNumber, data, 1);
            // Unit and damping written with commands 53 and 55 take the place of the stored ones.
            data[1 + 3] = (byte)(_device.DeviceVariableUnit.ContainsKey(_variableCode) ? _device.DeviceVariableUnit[_variableCode] : vinf.DeviceVariableLimitsMinimumSpanUnitsCode);
            SetFloatValue(vinf.DeviceVariableUpperTransducerLimit, data, 1 + 4);
            SetFloatValue(vinf.DeviceVariableLowerTransducerLimit, data, 1 + 8);
            SetFloatValue(_device.DeviceVariableDamping.ContainsKey(_variableCode) ? _device.DeviceVariableDamping[_variableCode] : vinf.DeviceVariableDampingValue, data, 1 + 12);
            SetFloatValue(vinf.DeviceVariableMinimumSpan, data, 1 + 16);
            data[1 + 20] = (byte)vinf.DeviceVariableClassification;
            data[1 + 21] = (byte)vinf.DeviceVariableFamily;
            SetUInt32Value(vinf.AcquisitionPeriod, data, 1 + 22);
            data[1 + 26] = vinf.DeviceVariableProperties;
            return data;
        }
    }
}
