/*
 * Writes a damping value for one device variable into the stub's DeviceVariableDamping map and
 * echoes the code and value as five bytes.
 */
namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command55Stub : HartCommand
    {
        private readonly DeviceStub _device;
        private byte _variableCode;
        public Command55Stub(DeviceStub device) :
            base(55, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            var data = new byte[5];
            data[0] = _variableCode;
            // Uses the code from the last accepted write; before one, code 0 must already be in
            // the map or the indexer throws.
            SetFloatValue(_device.DeviceVariableDamping[_variableCode], data, 1);
            return data;
        }
        public override bool SetData(byte[] data)
        {
            if (data.Length < 5)
            {
                return false;
            }
            _variableCode = data[0];
            // Adds or overwrites, so the command 54 stub then reports this damping for the code.
            if (_device.DeviceVariableDamping.ContainsKey(_variableCode))
            {
                _device.DeviceVariableDamping[_variableCode] = GetFloatValue(data, 1);
            }
            else
            {
                _device.DeviceVariableDamping.Add(_variableCode, GetFloatValue(data, 1));
            }
            return true;
        }
    }
}
