// Stands in for Android.Bluetooth.BluetoothAdapter: the phone's Bluetooth radio. It starts off, as
// a phone's often is; Enable turns it on and Disable off (ending discovery and every link), each
// change announced with the state-changed broadcast. Discovery is an inquiry of a few seconds,
// announced with the discovery-started and -finished broadcasts; a device in range that is on is
// reported with BluetoothDevice.ActionFound (twice: the inquiry result, then the result with its
// name, as radios do). Broadcasts go through the application context (Context.SendBroadcast).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content;

namespace Android.Bluetooth
{
	public sealed class BluetoothAdapter
	{
		public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
		public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
		public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
		public const string ExtraState = "android.bluetooth.adapter.extra.STATE";
		public const string ExtraPreviousState = "android.bluetooth.adapter.extra.PREVIOUS_STATE";

		private const int InquiryMilliseconds = 3000;
		private const int ResponseMilliseconds = 500;

		private readonly object _sync = new object();
		private readonly List<BluetoothSocket> _sockets = new List<BluetoothSocket>();
		private readonly HashSet<BluetoothDevice> _bonded = new HashSet<BluetoothDevice>();
		private int _inquiry;

		private BluetoothAdapter()
		{
		}

		public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

		public State State { get; private set; } = State.Off;

		public bool IsEnabled => State == State.On;

		public bool IsDiscovering { get; private set; }

		/// <summary>
		/// The devices once connected (bonded on the first link).
		/// </summary>
		public ICollection<BluetoothDevice> BondedDevices
		{
			get
			{
				lock (_sync)
					return new List<BluetoothDevice>(_bonded);
			}
		}

		public bool Enable()
		{
			lock (_sync)
			{
				if (State != State.Off)
					return State == State.On || State == State.TurningOn;
				ChangeState(State.TurningOn);
			}

			new Thread(() =>
			{
				Thread.Sleep(200);
				lock (_sync)
					if (State == State.TurningOn)
						ChangeState(State.On);
			}) { IsBackground = true }.Start();
			return true;
		}

		public bool Disable()
		{
			List<BluetoothSocket> sockets;
			lock (_sync)
			{
				if (State != State.On)
					return State == State.Off || State == State.TurningOff;
				ChangeState(State.TurningOff);
				EndInquiry();
				sockets = new List<BluetoothSocket>(_sockets);
				_sockets.Clear();
			}

			foreach (var socket in sockets)
				socket.Close();

			lock (_sync)
				ChangeState(State.Off);
			return true;
		}

		public bool StartDiscovery()
		{
			int inquiry;
			lock (_sync)
			{
				if (!IsEnabled)
					return false;
				EndInquiry();
				IsDiscovering = true;
				inquiry = ++_inquiry;
				Broadcast(new Intent(ActionDiscoveryStarted));
			}

			new Thread(() => Inquire(inquiry)) { IsBackground = true }.Start();
			return true;
		}

		public bool CancelDiscovery()
		{
			lock (_sync)
			{
				if (!IsEnabled)
					return false;
				EndInquiry();
			}
			return true;
		}

		/// <summary>
		/// Throws ArgumentException for anything but an address like 00:11:22:AA:BB:CC.
		/// </summary>
		public BluetoothDevice GetRemoteDevice(string address)
		{
			if (address == null || !Regex.IsMatch(address, "^([0-9A-F]{2}:){5}[0-9A-F]{2}$"))
				throw new ArgumentException(address + " is not a valid Bluetooth address");
			return new BluetoothDevice(address);
		}

		internal void Opened(BluetoothSocket socket)
		{
			lock (_sync)
			{
				_sockets.RemoveAll(s => !s.IsConnected);
				_sockets.Add(socket);
				_bonded.Add(socket.RemoteDevice);
			}
		}

		private void Inquire(int inquiry)
		{
			Thread.Sleep(ResponseMilliseconds);
			lock (_sync)
			{
				if (inquiry != _inquiry || !IsDiscovering)
					return;
				var modem = StandInBluetooth.Modem;
				if (modem.IsOn)
				{
					var device = new BluetoothDevice(modem.Address);
					Broadcast(new Intent(BluetoothDevice.ActionFound)
						.PutExtra(BluetoothDevice.ExtraDevice, device)
						.PutExtra(BluetoothDevice.ExtraRssi, (short)-58));
					Broadcast(new Intent(BluetoothDevice.ActionFound)
						.PutExtra(BluetoothDevice.ExtraDevice, device)
						.PutExtra(BluetoothDevice.ExtraName, device.Name)
						.PutExtra(BluetoothDevice.ExtraRssi, (short)-57));
				}
			}

			Thread.Sleep(InquiryMilliseconds - ResponseMilliseconds);
			lock (_sync)
				if (inquiry == _inquiry && IsDiscovering)
					EndInquiry();
		}

		private void EndInquiry()
		{
			if (!IsDiscovering)
				return;
			IsDiscovering = false;
			_inquiry++;
			Broadcast(new Intent(ActionDiscoveryFinished));
		}

		private void ChangeState(State state)
		{
			var previous = State;
			State = state;
			Broadcast(new Intent(ActionStateChanged)
				.PutExtra(ExtraState, (int)state)
				.PutExtra(ExtraPreviousState, (int)previous));
		}

		private static void Broadcast(Intent intent)
		{
			Android.App.Application.Context.SendBroadcast(intent);
		}
	}
}
