/*
 * Decodes a single status byte into DeviceStatusEnum, where 0 means free and 1 means busy.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand184 : HartCommand
    {
        public enum DeviceStatusEnum
        {
            DeviceFree = 0,
            DeviceBusy = 1
        }

        // Attributes
        public DeviceStatusEnum DeviceStatus;

        // Constructors
        public ApisCommand184(Device device) : base(184, device, AppResources.DeviceStatusRead)
        {
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 1)
            {
                // The cast accepts any byte, so a value such as 2 yields an unnamed enum value
                // rather than failing.
                DeviceStatus = (DeviceStatusEnum)(data[0]);
                return true;
            }
            return false;
        }
    }
}
