/*
 * Builds a fixed 16-byte reply from the stub's sensor serial number, PV unit and sensor limits.
 */
using System;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command14Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command14Stub(DeviceStub device) :
            base(14, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            // Layout: 24-bit serial number at 0 to 2, PV unit at 3, then upper limit, lower limit
            // and minimum span as 4-byte floats at 4, 8 and 12.
            Byte[] data = new byte[16];
            Set24BitUInt(_device.SensorSerialNumber, data, 0);
            data[3] = (byte)_device.PvUnit;
            SetFloatValue(_device.UpperSensorLimit, data, 4);
            SetFloatValue(_device.LowerSensorLimit, data, 8);
            SetFloatValue(_device.MinimumSpan, data, 12);
            return data;
        }
    }
}
