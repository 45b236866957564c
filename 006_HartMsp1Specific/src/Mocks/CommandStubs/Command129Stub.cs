/*
 * Simulates command 129 on a DeviceStub. SetData only records the requested variable from byte 0.
 * GetData then answers with that variable's stored limits, in the 15-byte layout
 * Command129.SetData reads, so SetData must run first.
 */
using System;
using Hart.Msp1Specific.Commands;
using Hart.Universal;

namespace Hart.Msp1Specific.Mocks.CommandStubs
{
    internal class Command129Stub : HartCommand
    {
        private readonly DeviceStub _device;
        private Enum _deviceVariable;

        public Command129Stub(DeviceStub device) : base(129, device.Device, string.Empty)
        {
            _device = device;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            // Only byte 0 matters here; the limits themselves come from the entries Command128Stub
            // wrote into the shared dictionary.
            _deviceVariable = (DeviceVariableCodes)data[0];

            return true;
        }

        public override byte[] GetData()
        {
            // An unknown variable yields a zeroed record rather than a failure.
            var limits = new DeviceVariableUserLimitsData();

            if (_device.DeviceVariableUserLimits.ContainsKey(_deviceVariable))
            {
                limits = _device.DeviceVariableUserLimits[_deviceVariable];
            }

            var data = new byte[15];
            data[0] = System.Convert.ToByte(_deviceVariable);
            data[1] = (byte)limits.UserAlarm;
            data[2] = (byte)limits.Units;
            SetFloatValue(limits.UserUpperLimit, data, 3);
            SetFloatValue(limits.UserLowerLimit, data, 7);
            SetFloatValue(limits.Hysteresis, data, 11);

            return data;
        }
    }
}
