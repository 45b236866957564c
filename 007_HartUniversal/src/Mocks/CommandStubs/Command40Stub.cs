/*
 * Simulates fixing the loop current: a positive request replaces the device's Current delegate
 * with one that returns the requested value and sets bit 0x08 of the field device status, while
 * zero or less restores the saved delegate and clears that bit. The live delegate is kept in the
 * device's UserData under Key between the two calls.
 */
using Hart.Universal.Statuses;
using System;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command40Stub : HartCommand
    {
        /// <summary>
        /// UserData slot that holds the delegate replaced while the current is fixed.
        /// </summary>
        private static readonly string Key = "Current provider";
        private readonly DeviceStub _device;
        /// <summary>
        /// Last requested current; the fixed delegate reads this field and GetData echoes it.
        /// </summary>
        private float _current;
        public Command40Stub(DeviceStub device)
            : base(40, device.Device, string.Empty)
        {
            _device = device;
        }
        public override bool SetData(byte[] data)
        {
            if (data.Length >= 4)
            {
                _current = GetFloatValue(data, 0);
                // Example: 12.0 saves the live delegate and makes Current return 12.0; a later 0.0
                // puts the saved delegate back and removes the key.
                if (_current > 0f) //fix current output
                {
                    StoreCurrentProvider();
                    // The lambda reads _current when called, so a second positive request changes
                    // the fixed value without another swap.
                    _device.Current = () =>
                    {
                        return _current;
                    };
                    _device.FieldDeviceStatus = new FieldDeviceStatus((byte)((byte)_device.FieldDeviceStatus.Value | 0x08));
                }
                else // return to normal mode
                {
                    RestoreCurrentProvider();
                    // Clearing bit 0x08 keeps every other status bit as it was.
                    _device.FieldDeviceStatus = new FieldDeviceStatus((byte)((byte)_device.FieldDeviceStatus.Value & ~0x08));
                }
                return true;
            }
            return false;
        }

        public override byte[] GetData()
        {
            var data = new byte[4];
            SetFloatValue(_current, data, 0);
            return data;
        }

        private void StoreCurrentProvider()
        {
            // Only the first fixed request saves the live delegate; a later one would save the
            // fixed-current lambda over it.
            if (!_device.UserData.ContainsKey(Key))
            {
                _device.UserData.Add(Key, _device.Current);
            }
        }
        private void RestoreCurrentProvider()
        {
            if (_device.UserData.ContainsKey(Key))
            {
                _device.Current = (Func<float>)_device.UserData[Key];
                _device.UserData.Remove(Key);
            }
        }
    }
}
