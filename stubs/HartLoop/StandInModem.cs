// Stands in for the Bluetooth HART modem (BTM): the bytes the phone sends over the serial link are
// either the modem's own two-letter text commands (009 Pages/BtmConfig/Commands: dm, dv, di and
// the setters) or HART master frames, which go to the loop; the modem sends back the text reply or
// the slave frame, and nothing when no device answers or the command has no reply.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Hart.Frames;

namespace StandIn.HartLoop
{
	public class StandInModem
	{
		private const string FirmwareName = "HART BTM rev.5";
		private const string FirmwareDate = "2019-06-14";
		private const ushort DefaultPowerOffMinutes = 15;

		// Bits of the status word (009 StatusFlags) and of the error word (009 ErrorFlags).
		private const ushort Squawk = 1 << 0;
		private const ushort UsbCompliant = 1 << 1;
		private const ushort GainMask = 3 << 3;
		private const ushort HighSensitivity = 1 << 5;
		private const ushort CdPolarityReversed = 1 << 6;
		private const ushort PcRxOverrun = 1 << 0;
		private const ushort PcRxError = 1 << 1;

		// The longest HART frame: 20 preambles, delimiter, long address, command, count, 255 bytes, checksum.
		private const int MaxFrameLength = 20 + 1 + 5 + 1 + 1 + 255 + 1;

		private readonly StandInLoop _loop;
		private readonly List<byte> _pending = new List<byte>();
		private readonly object _sync = new object();
		private DateTime _poweredOnAt;

		public StandInModem(string bluetoothAddress, StandInLoop loop)
		{
			Address = bluetoothAddress;
			_loop = loop;
			FactorySettings();
			PowerOn();
		}

		/// <summary>
		/// The modem's Bluetooth address, AA:BB:CC:DD:EE:FF.
		/// </summary>
		public string Address { get; }

		public StandInLoop Loop => _loop;

		public bool IsOn { get; private set; }

		public ushort Flags { get; private set; }

		public ushort Errors { get; private set; }

		public ushort PowerOffMinutes { get; private set; }

		/// <summary>
		/// Preambles of the last slave frame passed on, and requests no device answered (di).
		/// </summary>
		public ushort StatPreambles { get; private set; }

		public ushort StatLostFrames { get; private set; }

		/// <summary>
		/// Raised when the modem turns itself off (command da): its Bluetooth link drops.
		/// </summary>
		public event EventHandler PoweredOff;

		/// <summary>
		/// The modem's power button: on with its settings kept, a full battery and clear statistics.
		/// </summary>
		public void PowerOn()
		{
			lock (_sync)
			{
				IsOn = true;
				_poweredOnAt = DateTime.UtcNow;
				StatPreambles = 0;
				StatLostFrames = 0;
				_pending.Clear();
			}
		}

		/// <summary>
		/// Takes bytes received over the link and gives the bytes to send back (empty when the
		/// requests complete so far have no reply).
		/// </summary>
		public byte[] Receive(byte[] data, int offset, int count)
		{
			var reply = new List<byte>();
			var powerOff = false;

			lock (_sync)
			{
				if (!IsOn)
					return new byte[0];

				for (var i = 0; i < count; i++)
					_pending.Add(data[offset + i]);

				while (_pending.Count > 0 && IsOn)
				{
					int consumed;
					if (_pending[0] == (byte)'d')
						consumed = TakeTextCommand(reply);
					else if (_pending[0] == 0xFF)
						consumed = TakeFrame(reply);
					else
					{
						Errors |= PcRxError;
						consumed = 1;
					}

					if (consumed == 0)
						break;
					_pending.RemoveRange(0, consumed);
				}

				if (_pending.Count > MaxFrameLength)
				{
					Errors |= PcRxOverrun;
					_pending.Clear();
				}

				powerOff = !IsOn;
			}

			if (powerOff)
				PoweredOff?.Invoke(this, EventArgs.Empty);

			return reply.ToArray();
		}

		private int TakeTextCommand(List<byte> reply)
		{
			if (_pending.Count < 2)
				return 0;

			switch ((char)_pending[1])
			{
				case 'm':
					Text(reply, "\r" + Address.Replace(":", "") + "\r");
					break;
				case 'v':
					Text(reply, "\n\r" + FirmwareName + "\r" + FirmwareDate + "\r"
						+ BatteryLevel.ToString("X") + "\r"
						+ TemperatureBin(25.0).ToString("X") + "\r"
						+ VoltageBin(BatteryVoltage).ToString("X") + "\r"
						+ Errors.ToString("X") + "\r"
						+ Flags.ToString("X") + "\r"
						+ PowerOffMinutes.ToString("X") + "\r");
					break;
				case 'i':
					Text(reply, "\r" + StatPreambles.ToString("X4") + "\r" + StatLostFrames.ToString("X4") + "\r");
					break;
				case 's':
					// "ds" and four hex digits: minutes to power off.
					if (_pending.Count < 6)
						return 0;
					ushort minutes;
					if (ushort.TryParse(Encoding.ASCII.GetString(_pending.Skip(2).Take(4).ToArray()), System.Globalization.NumberStyles.HexNumber, null, out minutes))
						PowerOffMinutes = minutes;
					else
						Errors |= PcRxError;
					return 6;
				case 'a':
					IsOn = false;
					break;
				case 'o':
					Flags &= unchecked((ushort)~CdPolarityReversed);
					break;
				case 'p':
					Flags |= CdPolarityReversed;
					break;
				case 'q':
					Flags |= Squawk;
					break;
				case 'w':
					Flags &= unchecked((ushort)~Squawk);
					break;
				case 't':
					Flags |= UsbCompliant;
					break;
				case 'u':
					Flags &= unchecked((ushort)~UsbCompliant);
					break;
				case 'g':
					Flags &= unchecked((ushort)~HighSensitivity);
					break;
				case 'h':
					Flags |= HighSensitivity;
					break;
				case 'j':
				case 'k':
				case 'l':
				case 'n':
					var gain = "jkln".IndexOf((char)_pending[1]);
					Flags = (ushort)((Flags & ~GainMask) | (gain << 3));
					break;
				case 'x':
					Errors = 0;
					break;
				case 'f':
					FactorySettings();
					break;
				default:
					Errors |= PcRxError;
					break;
			}

			return 2;
		}

		private int TakeFrame(List<byte> reply)
		{
			var buffer = _pending.ToArray();
			var expected = ExpectedFrameLength(buffer);
			if (expected == 0 || buffer.Length < expected)
				return 0;

			HartFrame request;
			if (!HartFrame.TryParse(buffer, expected, out request))
			{
				// A garbled frame from the phone is dropped.
				Errors |= PcRxError;
				return expected;
			}

			var answer = _loop.Answer(request);
			if (answer == null)
			{
				StatLostFrames++;
				return expected;
			}

			StatPreambles = (ushort)answer.Preambles;
			reply.AddRange(answer.Buffer);
			return expected;
		}

		/// <summary>
		/// The length of the frame at the start of the buffer, from its preambles, delimiter and
		/// byte count; 0 while the header is not all there.
		/// </summary>
		private static int ExpectedFrameLength(byte[] buffer)
		{
			var preambles = 0;
			while (preambles < buffer.Length && buffer[preambles] == 0xFF)
				preambles++;
			if (preambles >= buffer.Length)
				return 0;

			var addressLength = (buffer[preambles] & 0x80) != 0 ? 5 : 1;
			var countIndex = preambles + 1 + addressLength + 1;
			if (countIndex >= buffer.Length)
				return 0;

			return countIndex + 1 + buffer[countIndex] + 1;
		}

		private void FactorySettings()
		{
			Flags = 0;
			Errors = 0;
			PowerOffMinutes = DefaultPowerOffMinutes;
		}

		private static void Text(List<byte> reply, string text)
		{
			reply.AddRange(Encoding.ASCII.GetBytes(text));
		}

		/// <summary>
		/// The battery runs down by 1% every 6 minutes on.
		/// </summary>
		private int BatteryLevel => Math.Max(0, 100 - (int)((DateTime.UtcNow - _poweredOnAt).TotalMinutes / 6));

		private double BatteryVoltage => 3.3 + 0.9 * BatteryLevel / 100;

		/// <summary>
		/// The sensor reading for a temperature, for revisions 5 and later (the inverse of 009
		/// Command_dv.Bin2Temperature: t = (a*t1 + b)*t1 + c with t1 = bin / 2.73).
		/// </summary>
		private static ushort TemperatureBin(double celsius)
		{
			const double a = -0.000008451576, b = -0.1769281, c = 204.3937;
			var t1 = (-b - Math.Sqrt(b * b - 4 * a * (c - celsius))) / (2 * a);
			return (ushort)Math.Round(t1 * 2.73);
		}

		private static ushort VoltageBin(double volts)
		{
			return (ushort)Math.Round(volts / 0.0010986);
		}
	}
}
