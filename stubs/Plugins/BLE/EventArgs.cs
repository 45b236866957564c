// Stands in for Plugin.BLE's event arguments (Plugin.BLE.Abstractions.EventArgs): a device found
// by a scan, and a characteristic whose value a notification updated.
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE.Abstractions.EventArgs
{
	public class DeviceEventArgs : System.EventArgs
	{
		public IDevice Device { get; set; }
	}

	public class CharacteristicUpdatedEventArgs : System.EventArgs
	{
		public CharacteristicUpdatedEventArgs(ICharacteristic characteristic)
		{
			Characteristic = characteristic;
		}

		public ICharacteristic Characteristic { get; }
	}
}
