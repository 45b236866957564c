/*
 * Classifies a device into model families from its device type and hardware revision level. Type
 * 122 is split by revision into the ranges up to 16, 80 to 167, and 168 or higher. Type 121 counts
 * only up to revision 8. Types 116 and 117 match regardless of revision.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Extensions
{
	public static class DeviceExtensions
	{
		public static bool IsMpt2(this Device device)
		{
			return device.DeviceType == 122 &&
				device.HardwareRevisionLevel <= 16;
		}

		public static bool IsMpt3(this Device device)
		{
			return device.DeviceType == 121 &&
				device.HardwareRevisionLevel <= 8;
		}

		public static bool IsMpt5(this Device device)
		{
			// Revisions 17 to 79 of type 122 match none of these checks.
			return
				device.DeviceType == 122 &&
				device.HardwareRevisionLevel >= 80 &&
				device.HardwareRevisionLevel < 168;
		}

		public static bool IsMpt7(this Device device)
		{
			return device.DeviceType == 122 &&
				device.HardwareRevisionLevel >= 168;
		}

		public static bool IsMpt9(this Device device)
		{
			return device.DeviceType == 116;
		}

		public static bool IsMpt9Sil(this Device device)
		{
			return device.DeviceType == 117;
		}

		public static bool IsMpt10(this Device device)
		{
			return device.DeviceType == 116;
		}

		public static bool IsMpt10Sil(this Device device)
		{
			return device.DeviceType == 117;
		}
	}
}
