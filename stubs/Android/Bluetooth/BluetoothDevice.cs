// Stands in for Android.Bluetooth.BluetoothDevice: a remote device by its address; in range here is
// the one stand-in HART modem (StandInBluetooth). Discovery reports it with ActionFound.
using System;
using System.IO;
using Java.Util;

namespace Android.Bluetooth
{
	public sealed class BluetoothDevice
	{
		public const string ActionFound = "android.bluetooth.device.action.FOUND";
		public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
		public const string ExtraName = "android.bluetooth.device.extra.NAME";
		public const string ExtraRssi = "android.bluetooth.device.extra.RSSI";

		internal BluetoothDevice(string address)
		{
			Address = address;
		}

		public string Address { get; }

		/// <summary>
		/// The remote name, known once the device has been seen (discovered or connected).
		/// </summary>
		public string Name => StandInBluetooth.NameOf(Address);

		public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid)
		{
			return new BluetoothSocket(this, uuid);
		}

		public override bool Equals(object obj)
		{
			return obj is BluetoothDevice other && other.Address == Address;
		}

		public override int GetHashCode()
		{
			return Address.GetHashCode();
		}

		public override string ToString()
		{
			return Address;
		}
	}
}
