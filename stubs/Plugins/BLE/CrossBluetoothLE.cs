// Stands in for Plugin.BLE's CrossBluetoothLE and the phone's BLE radio: one adapter, and one remote
// device in range advertising as "APIS BLE" (address C4:64:E3:1A:2B:3C) with one GATT service
// holding one characteristic (write, write without response, notify) and its CCCD descriptor.
// Whatever is written to the characteristic comes back as a notification, once notifications are
// on. A write longer than the negotiated MTU allows (MTU - 3, MTU 23 until RequestMtuAsync) fails,
// as on the air.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
	public static class CrossBluetoothLE
	{
		public static IBluetoothLE Current { get; } = new StandInRadio();

		/// <summary>
		/// The advertising device's GATT service and its characteristic.
		/// </summary>
		public static readonly Guid StandInServiceId = Guid.Parse("6e400001-b5a3-f393-e0a9-e50e24dcca9e");
		public static readonly Guid StandInCharacteristicId = Guid.Parse("6e400002-b5a3-f393-e0a9-e50e24dcca9e");
	}

	internal class StandInRadio : IBluetoothLE
	{
		public StandInRadio()
		{
			Adapter = new StandInAdapter(new StandInDevice("APIS BLE", "C4:64:E3:1A:2B:3C"));
		}

		public bool IsOn => true;

		public IAdapter Adapter { get; }
	}

	internal class StandInAdapter : IAdapter
	{
		private readonly StandInDevice _advertising;
		private readonly object _sync = new object();
		private TaskCompletionSource<bool> _scanStopped;

		public StandInAdapter(StandInDevice advertising)
		{
			_advertising = advertising;
		}

		public int ScanTimeout { get; set; } = 10000;

		public ScanMode ScanMode { get; set; }

		public event EventHandler<DeviceEventArgs> DeviceDiscovered;

		/// <summary>
		/// Hears the advertising device shortly after the scan starts and ends at the scan
		/// timeout or when stopped.
		/// </summary>
		public async Task StartScanningForDevicesAsync()
		{
			var stopped = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			lock (_sync)
				_scanStopped = stopped;

			var timeout = Task.Delay(ScanTimeout);
			var advertisement = Task.Delay(100);
			if (await Task.WhenAny(advertisement, stopped.Task, timeout) == advertisement)
				DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = _advertising });

			await Task.WhenAny(stopped.Task, timeout);
			lock (_sync)
				if (_scanStopped == stopped)
					_scanStopped = null;
		}

		public Task StopScanningForDevicesAsync()
		{
			lock (_sync)
				_scanStopped?.TrySetResult(true);
			return Task.CompletedTask;
		}

		public Task ConnectToDeviceAsync(IDevice device)
		{
			((StandInDevice)device).Connected = true;
			return Task.CompletedTask;
		}
	}

	internal class StandInDevice : IDevice
	{
		private const int MaxMtu = 247;
		private readonly StandInService _service;

		public StandInDevice(string name, string address)
		{
			Name = name;
			// Plugin.BLE on Android makes the id from the address: its last 12 digits.
			Id = Guid.Parse("00000000-0000-0000-0000-" + address.Replace(":", "").ToLowerInvariant());
			_service = new StandInService(this);
		}

		public Guid Id { get; }

		public string Name { get; }

		public bool Connected { get; set; }

		public int Mtu { get; private set; } = 23;

		public Task<int> RequestMtuAsync(int requestValue)
		{
			CheckConnected();
			Mtu = Math.Max(23, Math.Min(requestValue, MaxMtu));
			return Task.FromResult(Mtu);
		}

		public Task<IService> GetServiceAsync(Guid id)
		{
			CheckConnected();
			return Task.FromResult(id == _service.Id ? (IService)_service : null);
		}

		public void CheckConnected()
		{
			if (!Connected)
				throw new InvalidOperationException("Device " + Name + " is not connected.");
		}
	}

	internal class StandInService : IService
	{
		private readonly StandInCharacteristic _characteristic;

		public StandInService(StandInDevice device)
		{
			_characteristic = new StandInCharacteristic(device);
		}

		public Guid Id => CrossBluetoothLE.StandInServiceId;

		public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
		{
			return Task.FromResult(id == _characteristic.Id ? (ICharacteristic)_characteristic : null);
		}
	}

	internal class StandInCharacteristic : ICharacteristic
	{
		private readonly StandInDevice _device;
		private readonly StandInDescriptor _cccd;
		private Task _notifications = Task.CompletedTask;

		public StandInCharacteristic(StandInDevice device)
		{
			_device = device;
			_cccd = new StandInDescriptor();
		}

		public Guid Id => CrossBluetoothLE.StandInCharacteristicId;

		public byte[] Value { get; private set; } = new byte[0];

		public CharacteristicPropertyType Properties =>
			CharacteristicPropertyType.Write | CharacteristicPropertyType.WriteWithoutResponse | CharacteristicPropertyType.Notify;

		public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

		/// <summary>
		/// Writes the bytes to the device; it sends them back as a notification when notifications
		/// are on (the CCCD holds 01 00).
		/// </summary>
		public Task<int> WriteAsync(byte[] data)
		{
			_device.CheckConnected();
			if (data.Length > _device.Mtu - 3)
				throw new InvalidOperationException($"Write of {data.Length} bytes exceeds the MTU of {_device.Mtu}.");

			var echo = (byte[])data.Clone();
			// Notifications go out one after another, in the order written.
			if (_cccd.NotificationsOn)
				lock (_cccd)
					_notifications = _notifications.ContinueWith(_ =>
					{
						Value = echo;
						ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
					});

			return Task.FromResult(0);
		}

		public Task<IReadOnlyList<IDescriptor>> GetDescriptorsAsync()
		{
			_device.CheckConnected();
			return Task.FromResult((IReadOnlyList<IDescriptor>)new IDescriptor[] { _cccd });
		}

		public Task StartUpdatesAsync()
		{
			_device.CheckConnected();
			return _cccd.WriteAsync(new byte[] { 0x01, 0x00 });
		}
	}

	/// <summary>
	/// The Client Characteristic Configuration descriptor (0x2902): bit 0 of its first byte turns
	/// notifications on.
	/// </summary>
	internal class StandInDescriptor : IDescriptor
	{
		public Guid Id { get; } = Guid.Parse("00002902-0000-1000-8000-00805f9b34fb");

		public bool NotificationsOn { get; private set; }

		public Task WriteAsync(byte[] data)
		{
			NotificationsOn = data.Length > 0 && (data[0] & 0x01) != 0;
			return Task.CompletedTask;
		}
	}
}
