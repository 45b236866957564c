// Stands in for Plugin.BLE's ScanMode and CharacteristicPropertyType (Plugin.BLE.Abstractions);
// the property bits are those of the Bluetooth GATT characteristic properties.
using System;

namespace Plugin.BLE.Abstractions
{
	public enum ScanMode
	{
		LowLatency
	}

	[Flags]
	public enum CharacteristicPropertyType
	{
		WriteWithoutResponse = 4,
		Write = 8,
		Notify = 16
	}
}
