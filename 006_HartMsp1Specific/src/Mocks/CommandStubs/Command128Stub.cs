/*
 * Simulates command 128 against a DeviceStub. SetData accepts a payload in the layout
 * Command128.GetData writes and stores its limits in the stub's DeviceVariableUserLimits. GetData
 * answers with the stored limits for the last variable seen. Decoding is delegated to Command129,
 * whose reply layout is the same 15 bytes.
 */
using System;
using Hart.Msp1Specific.Commands;
using Hart.Universal;

namespace Hart.Msp1Specific.Mocks.CommandStubs
{
    internal class Command128Stub : HartCommand
    {
        private readonly DeviceStub _device;
        /// <summary>
        /// This value is remembered from the last SetData so GetData knows which entry to answer
        /// with. It is boxed as Enum to match the dictionary's key type.
        /// </summary>
        private Enum _deviceVariable;

        public Command128Stub(DeviceStub device) : base(128, device.Device, string.Empty)
        {
            _device = device;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 15)
            {
                return false;
            }

            _deviceVariable = (DeviceVariableCodes)data[0];

            // Command129.SetData parses the same 15-byte layout, so the stub reuses it instead of
            // decoding the floats itself.
            var command = new Command129(_device.Device, (DeviceVariableCodes)_deviceVariable);
            if (!command.SetData(data))
            {
                return false;
            }

            var userLimitsData = new DeviceVariableUserLimitsData
                                            {
                                                UserLowerLimit = command.UserLowerLimit,
                                                Hysteresis = command.Hysteresis,
                                                Units = command.Units,
                                                UserAlarm = command.UserAlarm,
                                                UserUpperLimit = command.UserUpperLimit
                                            };

            // An existing entry for the variable is replaced, so repeated writes keep only the
            // latest limits.
            if (_device.DeviceVariableUserLimits.ContainsKey(_deviceVariable))
            {
                _device.DeviceVariableUserLimits[_deviceVariable] = userLimitsData;
            }
            else
            {
                _device.DeviceVariableUserLimits.Add(_deviceVariable, userLimitsData);
            }

            return true;
        }

        public override byte[] GetData()
        {
            // With no stored entry, the reply carries a zeroed struct: alarm Off and all three
            // limits 0.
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
