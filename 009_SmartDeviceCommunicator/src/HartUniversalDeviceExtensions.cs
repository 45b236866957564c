/*
 * Classifies a Hart.Universal Device into product families by comparing its DeviceType,
 * ManufacturerId and revision fields with fixed codes. Each check stands alone. Callers combine
 * them as needed, for example a manufacturer check together with a family check.
 */
using Hart.Universal;

namespace SmartDeviceCommunicator
{
    public static class HartUniversalDeviceExtensions
    {
        public static bool IsMpc5(this Device device)
        {
            return device.DeviceType == 123 || device.DeviceType == 120 || device.DeviceType == 119 || device.DeviceType == 118;
        }

        public static bool IsMpc4(this Device device)
        {
            return device.DeviceType == 124;
        }

        public static bool IsMpc3(this Device device)
        {
            return device.DeviceType == 125;
        }

        public static bool IsMpc5Rev3(this Device device)
        {
            // Tests only revision fields, not DeviceType. The shift drops the low three bits, so
            // the hardware check passes for values 24 through 31: 26 >> 3 is 3 and passes, 32 >> 3
            // is 4 and fails. The software revision must also be at least 3.
            return device.SoftwareRevisionLevel >= 3 && (device.HardwareRevisionLevel >> 3)==3;
        }

        public static bool IsBrasatraDevice(this Device device)
        {
            return device.ManufacturerId == 188;
        }

        public static bool IsMpt(this Device device)
        {
            return device.DeviceType == 121 || device.DeviceType == 122 || device.DeviceType == 117 || device.DeviceType == 116;
        }

        public static bool IsMsp1(this Device device)
        {
            return device.DeviceType == 115;
        }

        public static bool IsAPIS1XX(this Device device)
        {
            return device.DeviceType == 31;
        }

        public static bool IsAPIS2XX(this Device device)
        {
            return device.DeviceType == 30;
        }

        public static bool IsAPIS(this Device device)
        {
            // True when either of the two APIS device-type checks matches.
            return device.IsAPIS1XX() || device.IsAPIS2XX();
        }
    }
}
