/*
 * Builds a fixed 17-byte reply from the stub's output and range settings; the command 35 and 47
 * stubs write some of the fields it reads.
 */
using System;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command15Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command15Stub(DeviceStub device) :
            base(15, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            // Layout: alarm selection at 0, transfer function at 1, PV unit at 2, upper range,
            // lower range and damping as floats at 3, 7 and 11, write protect at 15 and private
            // label distributor at 16.
            Byte[] data = new byte[17];
            data[0] = (byte)_device.AlarmSelectionCode;
            data[1] = (byte)_device.TransferFunctionCode;
            data[2] = (byte)_device.PvUnit;
            SetFloatValue(_device.UpperRangeValue, data, 3);
            SetFloatValue(_device.LowerRangeValue, data, 7);
            SetFloatValue(_device.Damping, data, 11);
            data[15] = (byte)_device.WriteProtecCode;
            data[16] = _device.PrivateLabelDistributorCode;
            return data;
        }
    }
}
