/*
 * Wraps a Universal.Device, forwards its DeviceStatus, and converts back to it implicitly, so the
 * wrapper can be passed to any parameter typed Universal.Device. Converting a null wrapper throws
 * NullReferenceException.
 */
using Hart.CommandTransaction;
using Hart.Universal;

namespace Hart.Msp1Specific
{
    public class Device : IDevice
    {
        private readonly Universal.Device _universalDevice;

        public Device(Universal.Device universalDevice)
        {
            _universalDevice = universalDevice;
        }

        public System.IFormattable DeviceStatus { get { return _universalDevice.DeviceStatus; } }

        public static implicit operator Universal.Device(Device serviceDevice)
        {
            return serviceDevice._universalDevice;
        }
    }
}
