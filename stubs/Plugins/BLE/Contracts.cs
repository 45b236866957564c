// Stands in for Plugin.BLE's contracts (Plugin.BLE.Abstractions.Contracts, 3.x shapes): the radio,
// its adapter and a remote device's GATT services, characteristics and descriptors - the members
// 010's BleGattApp/Services/APIS_BLE_Service.cs calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
	public interface IBluetoothLE
	{
		bool IsOn { get; }
		IAdapter Adapter { get; }
	}

	/// <summary>
	/// Plugin.BLE's own adapter has more members than this stub declares, such as its list of
	/// connected devices and its connection events; only the members listed here exist in this
	/// stub.
	/// </summary>
	public interface IAdapter
	{
		int ScanTimeout { get; set; }
		ScanMode ScanMode { get; set; }

		event EventHandler<DeviceEventArgs> DeviceDiscovered;

		Task StartScanningForDevicesAsync();
		Task StopScanningForDevicesAsync();
		Task ConnectToDeviceAsync(IDevice device);
	}

	public interface IDevice
	{
		Guid Id { get; }
		string Name { get; }

		Task<int> RequestMtuAsync(int requestValue);
		Task<IService> GetServiceAsync(Guid id);
	}

	public interface IService
	{
		Guid Id { get; }

		Task<ICharacteristic> GetCharacteristicAsync(Guid id);
	}

	public interface ICharacteristic
	{
		Guid Id { get; }
		byte[] Value { get; }
		CharacteristicPropertyType Properties { get; }

		event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

		Task<int> WriteAsync(byte[] data);
		Task<IReadOnlyList<IDescriptor>> GetDescriptorsAsync();
		Task StartUpdatesAsync();
	}

	public interface IDescriptor
	{
		Guid Id { get; }

		Task WriteAsync(byte[] data);
	}
}
