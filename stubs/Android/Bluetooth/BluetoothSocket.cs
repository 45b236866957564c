// Stands in for Android.Bluetooth.BluetoothSocket: an RFCOMM link to a remote device's service,
// with the byte streams of that link. The far end is the stand-in HART modem: what is written to
// OutputStream reaches it, its replies come out of InputStream. A read blocks until bytes come;
// once the link is down (Close, the modem turning off, the adapter turning off) reads and writes
// throw IOException, as Android's socket streams do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Java.Util;
using StandIn.HartLoop;

namespace Android.Bluetooth
{
	public sealed class BluetoothSocket : IDisposable
	{
		private readonly BluetoothDevice _device;
		private readonly UUID _uuid;
		private RfcommLink _link;

		internal BluetoothSocket(BluetoothDevice device, UUID uuid)
		{
			_device = device;
			_uuid = uuid;
		}

		public BluetoothDevice RemoteDevice => _device;

		public bool IsConnected => _link != null && !_link.IsClosed;

		public Stream InputStream => _link?.Input;

		public Stream OutputStream => _link?.Output;

		/// <summary>
		/// Blocks until the link is up; throws IOException when the adapter is off, the device
		/// is out of range or off (after the page timeout) or offers no such service.
		/// </summary>
		public void Connect()
		{
			var adapter = BluetoothAdapter.DefaultAdapter;
			if (!adapter.IsEnabled)
				throw new IOException("Bluetooth is off");

			var modem = StandInBluetooth.Reach(_device.Address);
			if (modem == null)
			{
				Thread.Sleep(1000);
				throw new IOException("read failed, socket might closed or timeout, read ret: -1");
			}
			if (!_uuid.Equals(UUID.FromString(StandInBluetooth.SerialPortService)))
				throw new IOException("Service discovery failed");

			_link = new RfcommLink(modem);
			adapter.Opened(this);
		}

		public void Close()
		{
			_link?.Close();
		}

		public void Dispose()
		{
			Close();
		}
	}

	/// <summary>
	/// The two directions of one RFCOMM link to the stand-in modem.
	/// </summary>
	internal sealed class RfcommLink
	{
		private readonly StandInModem _modem;
		private readonly Queue<byte> _incoming = new Queue<byte>();

		public RfcommLink(StandInModem modem)
		{
			_modem = modem;
			_modem.PoweredOff += ModemPoweredOff;
			Input = new LinkStream(this, true);
			Output = new LinkStream(this, false);
		}

		public Stream Input { get; }

		public Stream Output { get; }

		public bool IsClosed { get; private set; }

		public void Send(byte[] buffer, int offset, int count)
		{
			lock (_incoming)
				if (IsClosed)
					throw new IOException("Broken pipe");

			var reply = _modem.Receive(buffer, offset, count);

			lock (_incoming)
			{
				if (IsClosed)
					return;
				foreach (var b in reply)
					_incoming.Enqueue(b);
				Monitor.PulseAll(_incoming);
			}
		}

		public int Receive(byte[] buffer, int offset, int count)
		{
			lock (_incoming)
			{
				while (_incoming.Count == 0 && !IsClosed)
					Monitor.Wait(_incoming);
				if (_incoming.Count == 0)
					throw new IOException("bt socket closed, read return: -1");

				var n = 0;
				while (n < count && _incoming.Count > 0)
					buffer[offset + n++] = _incoming.Dequeue();
				return n;
			}
		}

		public void Close()
		{
			_modem.PoweredOff -= ModemPoweredOff;
			lock (_incoming)
			{
				IsClosed = true;
				_incoming.Clear();
				Monitor.PulseAll(_incoming);
			}
		}

		private void ModemPoweredOff(object sender, EventArgs e)
		{
			Close();
		}

		private sealed class LinkStream : Stream
		{
			private readonly RfcommLink _link;
			private readonly bool _input;

			public LinkStream(RfcommLink link, bool input)
			{
				_link = link;
				_input = input;
			}

			public override bool CanRead => _input;
			public override bool CanWrite => !_input;
			public override bool CanSeek => false;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

			public override int Read(byte[] buffer, int offset, int count)
			{
				if (!_input)
					throw new NotSupportedException();
				return _link.Receive(buffer, offset, count);
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				if (_input)
					throw new NotSupportedException();
				_link.Send(buffer, offset, count);
			}

			public override void Flush()
			{
			}

			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
		}
	}
}
