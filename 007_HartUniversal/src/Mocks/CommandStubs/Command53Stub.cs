/*
 * Writes a unit code for one device variable into the stub's DeviceVariableUnit map and echoes the
 * pair through Commands.Command53's layout.
 */
using Hart.Universal.Tables;
using System;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command53Stub : HartCommand
    {
        private readonly DeviceStub _device;
        /// <summary>
        /// Variable code from the last accepted request; GetData reads it back.
        /// </summary>
        private byte _variableCode;
        public Command53Stub(DeviceStub device) :
            base(53, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            if (data.Length >= 2)
            {
                _variableCode = data[0];
                // Adds the entry or overwrites an existing one, so repeated writes keep one unit
                // per code.
                if (_device.DeviceVariableUnit.ContainsKey(_variableCode))
                {
                    _device.DeviceVariableUnit[_variableCode] = (UnitCodes)data[1];
                }
                else
                {
                    _device.DeviceVariableUnit.Add(_variableCode, (UnitCodes)data[1]);
                }
                return true;
            }
            return false;
        }
        public override byte[] GetData()
        {
            // Before any accepted request the code is 0, and the indexer throws
            // KeyNotFoundException if code 0 has no unit.
            UnitCodes unit = _device.DeviceVariableUnit[_variableCode];
            return new Commands.Command53(_device.Device, (Enum)Enum.ToObject(typeof(DeviceVariableCodes), _variableCode), unit).GetData();
        }
    }
}
