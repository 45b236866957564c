/*
 * Simulates a device's identity reply by packing fields of the DeviceStub into a 12-byte block,
 * extended to 22 bytes when the stub reports protocol major revision 7.
 */
using Hart.Frames;
using System;
using System.Linq;
using System.Text;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command0Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command0Stub(DeviceStub device)
            : base(0, device.Device, "cmd0")
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            // Only the low three bytes of DeviceId are sent, most significant first; on a
            // little-endian host did[0] is the lowest byte, so 0x00123456 gives 0x12, 0x34, 0x56.
            byte[] did = BitConverter.GetBytes(_device.DeviceId);

            var data = new byte[]
            {
                254,
                _device.ManufacturerId,
                _device.DeviceType,
                _device.Preambles,
                _device.HartProtocolMajorRevision,
                _device.TransmitterSpecificCmdRevision,
                _device.SoftwareRevision,
                _device.HardwareRevision,
                (byte)_device.Flags,
                did[2],
                did[1],
                did[0]
            };
            // Any revision other than 7, including higher ones, gets only the 12-byte block.
            if (_device.HartProtocolMajorRevision != 7)
                return data;

            // Revision 7 adds ten bytes: response preambles, device variables count, change
            // counter, extended status, manufacturer code, private label code and profile.
            var device = _device.Device;
            // The change counter goes high byte first, so 0x0102 becomes 0x01 then 0x02.
            return data.Concat(new byte[]
            {
                device.ResponsePreambles,
                device.MaximumNumberOfDeviceVariables,
                (byte)(device.ConfigurationChangeCounter >> 8),
                (byte)device.ConfigurationChangeCounter,
                (byte)device.ExtendedFieldDeviceStatus,
                0,
                _device.ManufacturerId,
                0,
                _device.PrivateLabelDistributorCode,
                (byte)device.DeviceProfile
            }).ToArray();
        }
    }
}
