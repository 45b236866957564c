/*
 * Reads or writes the range as nine bytes: unit code at 0, upper range value at 1 and lower range
 * value at 5.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command35Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command35Stub(DeviceStub device) :
            base(35, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            // A short request changes nothing, so the unit and both values are updated together or
            // not at all.
            if (data.Length < 9)
            {
                return false;
            }
            // The range unit is the PV unit that Command15 reports.
            _device.PvUnit = (UnitCodes)data[0];
            // Upper comes before lower in both directions; no check is made that upper is above
            // lower.
            _device.UpperRangeValue = GetFloatValue(data, 1);
            _device.LowerRangeValue = GetFloatValue(data, 5);
            return true;
        }
        public override byte[] GetData()
        {
            var data = new byte[9];
            data[0] = (byte)_device.PvUnit;
            SetFloatValue(_device.UpperRangeValue, data, 1);
            SetFloatValue(_device.LowerRangeValue, data, 5);
            return data;
        }
    }
}
