// Stands in for the valve positioners on the HART loop (manufacturer 188; device type 31,
// single-acting, and 30, double-acting): the universal commands come from the project's own
// DeviceStub (PV = position %, SV = set point %, TV = temperature, QV = actuator pressure), the
// positioner commands 41, 42, 79 and 128-219 from StandInPositioner below, reading requests and
// writing replies in the layouts part 008's commands use. The answers are computed from a small
// state that moves in real time: the set point (the loop current, or a digital value from 79/180)
// drives the position through the device's PI controller at a limited speed, with more overshoot
// the higher Kp; fill, vent, stroke, autotune, forced diagnostic and reset run for a while and
// report busy on 184; the recorder (181, read by 193/183), the histograms, the event register and
// the diagnostic flags and counters follow what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using Hart.Universal;
using Hart.Universal.Mocks;
using Hart.Universal.Tables;

using DeviceStub = Hart.Universal.Mocks.DeviceStub;

namespace StandIn.HartLoop
{
	public partial class StandInLoop
	{
		partial void AddPositioners()
		{
			var single = StandInPositioner.CreateDevice(31, 200031, 4, "FV-104", "APIS1XX LOOP");
			AddPositioner(single, new StandInPositioner(single, false));

			var dbl = StandInPositioner.CreateDevice(30, 200030, 6, "FV-106", "APIS2XX LOOP");
			AddPositioner(dbl, new StandInPositioner(dbl, true));
		}

		private void AddPositioner(params IDeviceStub[] stubs)
		{
			// The answers the mocks lack (e.g. write protect) go to the positioners too.
			var list = stubs.ToList();
			AddAnswers(list);
			Add(new LoopTiming(new DeviceStubComposite(list.ToArray())));
		}
	}

	/// <summary>
	/// A positioner's frames take their time on the loop: HART sends 1200 baud, 11 bits a byte,
	/// so a request and its reply (preambles, delimiter, long address, command, byte count, the
	/// two status bytes of a reply, data and checksum) take a few hundred milliseconds, and the
	/// app's loops that ask the positioner again at once run at the pace they would on a real loop.
	/// </summary>
	public class LoopTiming : IDeviceStub
	{
		private readonly IDeviceStub _device;

		public LoopTiming(IDeviceStub device)
		{
			_device = device;
		}

		public Device Device => _device.Device;

		public byte CommandStatus => _device.CommandStatus;

		public byte[] ProcessFrame(byte command, byte[] data)
		{
			System.Threading.Thread.Sleep(WireMilliseconds(data.Length, 0));
			var reply = _device.ProcessFrame(command, data);
			System.Threading.Thread.Sleep(WireMilliseconds(reply == null ? 0 : reply.Length, 2));
			return reply;
		}

		private int WireMilliseconds(int dataBytes, int statusBytes)
		{
			var bytes = Device.Preambles + 1 + 5 + 1 + 1 + statusBytes + dataBytes + 1;
			return bytes * 11 * 1000 / 1200;
		}
	}

	public class StandInPositioner : IDeviceStub
	{
		// HART command statuses.
		private const byte TooLarge = 3;
		private const byte TooFewBytes = 5;
		private const byte WriteProtected = 7;

		// Raw position sensor counts at the two mechanical stops.
		private const int RawClosed = 3000;
		private const int RawOpen = 29000;

		private enum Function { None, Fill, Vent, Stroke, Auto, Diagnostic, Reset }

		// Event codes of the register (ApisEventEnum of part 009).
		private const byte EventAuto = 0x0A, EventStroke = 0x0B, EventCharge = 0x0E, EventDisCharge = 0x0F,
			EventDigitalDriving = 0x11, EventParamChange = 0x12, EventManualDiag = 0x13, EventReset = 0x14;

		private readonly object _lock = new object();
		private readonly DeviceStub _universal;
		private readonly bool _doubleActing;
		private readonly DateTime _created = DateTime.Now;
		private DateTime _last;

		// Controller and configuration.
		private float _kp = 5, _ti = 20, _td = 0.1f, _tf = 0.1f, _kd = 0, _ka = 1;
		private float _pressA = 50, _pressB = 50;
		private bool _clampL, _clampH, _revIn, _revOut;
		private float _pvLo = 0, _pvHi = 100;
		private float _levelLo = 10, _levelHi = 90;
		private int _poMin = RawClosed, _poMax = RawOpen;
		private short _pressBias;

		// Motion.
		private double _x = 50, _v, _integral, _pressure, _temperature;
		private bool _digital;
		private float _digitalSp;
		private double _blockedSeconds;

		// Functions.
		private Function _function;
		private int _phase;
		private DateTime _phaseStart;
		private bool _calibrated = true;
		private byte _diagnosticResult;

		// Recorder.
		private short[,] _records = new short[0, 4];
		private int _recordCount, _recorded;
		private double _samplingSeconds = 0.1;
		private DateTime _recordStart;

		// History.
		private readonly double[] _pvSeconds = new double[20];
		private readonly double[] _tpSeconds = new double[30];
		private int _cycles = 12840;
		private float _minTemperature = 8.5f, _maxTemperature = 41.0f;
		private int _direction;
		private double _turnPosition;
		private readonly Queue<DateTime> _reversals = new Queue<DateTime>();
		private bool _unstable, _blocked;

		private readonly byte[] _events = new byte[16];

		// Diagnostic counters.
		private int _frames, _errors;
		private ushort _maxAnswerDelay;
		private byte _maxByteGap;
		private readonly byte[] _loopStepTimes = new byte[5];

		public StandInPositioner(DeviceStub universal, bool doubleActing)
		{
			_universal = universal;
			_doubleActing = doubleActing;
			_last = _created;
			_x = AnalogSetPoint(_created);
			_pressure = HoldingPressure(_x);
			_temperature = Temperature(_created);

			// The device comes with a history: about 1500 hours of work, mostly around half
			// travel and at room temperature.
			for (int i = 0; i < 20; i++)
				_pvSeconds[i] = 1500 * 3600 * Weight(i, 20, 10, 3);
			for (int i = 0; i < 30; i++)
				_tpSeconds[i] = 1500 * 3600 * Weight(i, 30, 12.4, 1.5);

			universal.Pv = () => Read(() => (float)Pv());
			universal.Sv = () => Read(() => SetPoint());
			universal.Tv = () => Read(() => (float)_temperature);
			universal.Fv = () => Read(() => (float)_pressure);
			universal.Current = () => Read(() => (float)(4 + 16 * AnalogSetPoint(DateTime.Now) / 100));
		}

		/// <summary>
		/// The universal part of a positioner (identity, tag, units; software revision 36).
		/// </summary>
		public static DeviceStub CreateDevice(byte deviceType, uint deviceId, byte pollAddress, string tag, string descriptor)
		{
			return new DeviceStub
			{
				ManufacturerId = 188,
				DeviceType = deviceType,
				DeviceId = deviceId,
				PollAddress = pollAddress,
				Tag = tag,
				Descriptor = descriptor,
				Message = "VALVE POSITIONER",
				SoftwareRevision = 36,
				HardwareRevision = 2,
				TransmitterSpecificCmdRevision = 1,
				HartProtocolMajorRevision = 5,
				Preambles = 5,
				PvUnit = (UnitCodes)57,
				SvUnit = (UnitCodes)57,
				TvUnit = UnitCodes.Celsius,
				FvUnit = UnitCodes.kPa,
				LowerSensorLimit = 0,
				UpperSensorLimit = 100,
				UpperRangeValue = 100,
				LowerRangeValue = 0
			};
		}

		public Device Device => _universal.Device;

		public byte CommandStatus { get; private set; }

		public byte[] ProcessFrame(byte command, byte[] data)
		{
			if (command != 41 && command != 42 && command != 79 && (command < 128 || command > 219))
				return null;

			var started = DateTime.Now;
			lock (_lock)
			{
				Advance(started);
				CommandStatus = 0;
				_frames++;

				var reply = Answer(command, data);
				if (reply == null)
				{
					CommandStatus = 64;
					return null;
				}
				if (CommandStatus != 0)
					_errors++;

				_maxAnswerDelay = (ushort)Math.Max(_maxAnswerDelay, (DateTime.Now - started).TotalMilliseconds);
				return reply;
			}
		}

		private byte[] Answer(byte command, byte[] data)
		{
			switch (command)
			{
				case 41:
					return Start(Function.Stroke, EventStroke, data);
				case 42:
					return Start(Function.Reset, EventReset, data);
				case 79:
					if (!Writable(data, 8)) return new byte[0];
					_digital = data[1] != 0;
					if (_digital)
					{
						_digitalSp = HartCommand.GetFloatValue(data, 3);
						AddEvent(EventDigitalDriving);
					}
					return data.Take(8).ToArray();
				case 128:
					return Floats(_kp, _ti, _td, _tf / 10, _kd, _ka);
				case 129:
					return Floats(_pressA, _pressB);
				case 130:
					return new[] { Bool(_clampL), Bool(_clampH) };
				case 131:
					return new[] { Bool(_revIn), Bool(_revOut) };
				case 140:
					if (!Writable(data, 24)) return new byte[0];
					if (!InRange(HartCommand.GetFloatValue(data, 0), 0, 100)) return new byte[0];
					_kp = HartCommand.GetFloatValue(data, 0);
					_ti = HartCommand.GetFloatValue(data, 4);
					_td = HartCommand.GetFloatValue(data, 8);
					_tf = 10 * HartCommand.GetFloatValue(data, 12);
					_kd = HartCommand.GetFloatValue(data, 16);
					_ka = HartCommand.GetFloatValue(data, 20);
					AddEvent(EventParamChange);
					return data.Take(24).ToArray();
				case 141:
					if (!Writable(data, 8)) return new byte[0];
					if (!InRange(HartCommand.GetFloatValue(data, 0), 0, 75) || !InRange(HartCommand.GetFloatValue(data, 4), 0, 75)) return new byte[0];
					_pressA = HartCommand.GetFloatValue(data, 0);
					_pressB = HartCommand.GetFloatValue(data, 4);
					AddEvent(EventParamChange);
					return data.Take(8).ToArray();
				case 142:
					if (!Writable(data, 2)) return new byte[0];
					_clampL = data[0] != 0;
					_clampH = data[1] != 0;
					AddEvent(EventParamChange);
					return data.Take(2).ToArray();
				case 143:
					if (!Writable(data, 2)) return new byte[0];
					_revIn = data[0] != 0;
					_revOut = data[1] != 0;
					AddEvent(EventParamChange);
					return data.Take(2).ToArray();
				case 144:
					if (!Writable(data, 8)) return new byte[0];
					var lo = HartCommand.GetFloatValue(data, 0);
					var hi = HartCommand.GetFloatValue(data, 4);
					if (!InRange(lo, 0, 100) || !InRange(hi, 0, 100) || lo >= hi) return Status(TooLarge);
					_pvLo = lo;
					_pvHi = hi;
					AddEvent(EventParamChange);
					return data.Take(8).ToArray();
				case 145:
					return Floats(_pvLo, _pvHi);
				case 151:
					// Bits 4 and 5: the pressure sensor is fitted.
					return new byte[] { 0, 0x30 };
				case 152:
					return Start(Function.Vent, EventDisCharge, data, "DCHARGE");
				case 154:
					return Start(Function.Fill, EventCharge, data, "CHARGE");
				case 155:
					if (_function == Function.Fill || _function == Function.Vent) Finish();
					return data;
				case 156:
					if (_function == Function.Stroke || _function == Function.Auto || _function == Function.Diagnostic) Finish();
					return data;
				case 157:
					return Start(Function.Auto, EventAuto, data, "AUTO");
				case 180:
					if (!Writable(data, 2)) return new byte[0];
					_digital = true;
					_digitalSp = (short)((data[0] << 8) | data[1]) / 100f;
					return new[] { Short(Pv() * 100), Short(_pressure * 10) }.SelectMany(b => b).ToArray();
				case 181:
					if (data.Length < 4) return Status(TooFewBytes);
					_recordCount = Math.Min((data[0] << 8) | data[1], 800);
					_samplingSeconds = Math.Max((data[2] << 8) | data[3], 1) / 1000.0;
					_records = new short[_recordCount, 4];
					_recorded = 0;
					_recordStart = _last;
					return data.Take(4).ToArray();
				case 183:
				case 193:
					if (data.Length < 2) return Status(TooFewBytes);
					return Records((data[0] << 8) | data[1], command == 183 ? 4 : 2);
				case 184:
					return new[] { (byte)(_function == Function.None ? 0 : 1) };
				case 197:
					_poMin = Raw();
					_calibrated = _poMax - _poMin > 1000;
					return Ushort(_poMin).Concat(Floats((float)Pv())).ToArray();
				case 198:
					_poMax = Raw();
					_calibrated = _poMax - _poMin > 1000;
					return Ushort(_poMax).Concat(Floats((float)Pv())).ToArray();
				case 200:
					return Ushort(Raw()).Concat(Short(_pressure)).ToArray();
				case 201:
				case 202:
					if (data.Length < 1) return Status(TooFewBytes);
					var bins = command == 201 ? _pvSeconds : _tpSeconds;
					if (data[0] * 10 >= bins.Length) return Status(TooLarge);
					return bins.Skip(data[0] * 10).Take(10).SelectMany(s => BitConverter.GetBytes((int)s).Reverse()).ToArray();
				case 203:
					return Floats(_minTemperature, _maxTemperature).Concat(BitConverter.GetBytes(_cycles).Reverse()).ToArray();
				case 204:
					if (!Writable(data, 0)) return new byte[0];
					Array.Clear(_pvSeconds, 0, _pvSeconds.Length);
					return data;
				case 205:
					return (byte[])_events.Clone();
				case 206:
					if (!Writable(data, 0)) return new byte[0];
					Array.Clear(_events, 0, _events.Length);
					return data;
				case 210:
					_pressBias = (short)Math.Round(_pressure);
					return Short(_pressBias);
				case 211:
					return DiagnosticData();
				case 212:
					return (byte[])_loopStepTimes.Clone();
				case 213:
					if (!Writable(data, 1)) return new byte[0];
					ClearDiagnosticData(data[0]);
					return data.Take(1).ToArray();
				case 215:
					return Start(Function.Diagnostic, EventManualDiag, data, "DIAG");
				case 216:
					return new[] { _diagnosticResult };
				case 218:
					if (!Writable(data, 8)) return new byte[0];
					_levelLo = HartCommand.GetFloatValue(data, 0);
					_levelHi = HartCommand.GetFloatValue(data, 4);
					AddEvent(EventParamChange);
					return data.Take(8).ToArray();
				case 219:
					return Floats(_levelLo, _levelHi).Concat(new byte[] { 1 }).ToArray();
				default:
					return null;
			}
		}

		#region Request checks

		private bool Writable(byte[] data, int length)
		{
			if (data.Length < length)
				CommandStatus = TooFewBytes;
			else if (_universal.WriteProtecCode == WriteProtectCodes.Yes)
				CommandStatus = WriteProtected;
			return CommandStatus == 0;
		}

		private bool InRange(float value, float min, float max)
		{
			if (value >= min && value <= max)
				return true;
			CommandStatus = TooLarge;
			return false;
		}

		private byte[] Status(byte status)
		{
			CommandStatus = status;
			return new byte[0];
		}

		#endregion

		#region Functions

		private byte[] Start(Function function, byte eventCode, byte[] data, string key = null)
		{
			var length = key == null ? 0 : key.Length;
			if (!Writable(data, length)) return new byte[0];
			if (key != null && System.Text.Encoding.ASCII.GetString(data, 0, length) != key) return Status(TooLarge);

			_function = function;
			_phase = 0;
			_phaseStart = _last;
			if (function == Function.Reset)
				_digital = false;
			AddEvent(eventCode);
			return data;
		}

		private void Finish()
		{
			_function = Function.None;
			_phase = 0;
			_integral = 0;
		}

		private void NextPhase()
		{
			_phase++;
			_phaseStart = _last;
		}

		/// <summary>
		/// The drive a function asks for at this moment: +1 fills, -1 vents, 0 holds, null leaves the
		/// valve to the controller.
		/// </summary>
		private int? FunctionDrive()
		{
			var inPhase = (_last - _phaseStart).TotalSeconds;
			switch (_function)
			{
				case Function.Fill:
					if (inPhase > 30) Finish();
					return _function == Function.None ? (int?)null : 1;
				case Function.Vent:
					if (inPhase > 30) Finish();
					return _function == Function.None ? (int?)null : -1;
				case Function.Reset:
					if (inPhase > 2) Finish();
					return _function == Function.None ? (int?)null : 0;
				case Function.Stroke:
				case Function.Auto:
				case Function.Diagnostic:
					// Down to the closed stop, up to the open stop, each held for a second.
					if (_phase == 0 && _x <= 0 && inPhase > 1)
					{
						if (_function == Function.Stroke) _poMin = Raw();
						NextPhase();
					}
					else if (_phase == 1 && _x >= 100 && inPhase > 1)
					{
						if (_function == Function.Stroke) _poMax = Raw();
						_calibrated = _poMax - _poMin > 1000;
						NextPhase();
					}
					else if (_phase == 2)
					{
						if (_function == Function.Auto)
						{
							// The built-in tuning sets the controller from the measured speeds.
							_kp = (float)Math.Min(10, 1 + 250 / (SpeedUp() + SpeedDown()));
							_ti = (float)Math.Min(60, Math.Max(4, 800 / Math.Min(SpeedUp(), SpeedDown())));
						}
						if (_function == Function.Diagnostic)
							_diagnosticResult = DiagnosticResult();
						Finish();
						return null;
					}
					if (_phase == 0) return _x <= 0 ? 0 : -1;
					return _x >= 100 ? 0 : 1;
				default:
					return null;
			}
		}

		/// <summary>
		/// The forced diagnostic's result (the values of ApisCommand216.ForcedDiagnosticStatusEnum).
		/// </summary>
		private byte DiagnosticResult()
		{
			if (!_calibrated) return 4; // calibration error
			if (_pvHi - _pvLo < 30) return 5; // conditions error
			if (_doubleActing && Math.Min(_pressA, _pressB) < 10) return 8; // supply pressure error
			return 0;
		}

		#endregion

		#region Motion

		private double SpeedUp() => _doubleActing ? 22 : 18;
		private double SpeedDown() => _doubleActing ? 18 : 22;

		private static double AnalogSetPoint(DateTime time)
		{
			return 50 + 10 * Math.Sin(2 * Math.PI * time.TimeOfDay.TotalSeconds / 120);
		}

		private static double Temperature(DateTime time)
		{
			return 22 + 3 * Math.Sin(2 * Math.PI * time.TimeOfDay.TotalSeconds / 600);
		}

		private double HoldingPressure(double position)
		{
			// The spring of a single-acting actuator needs more pressure the further it is opened;
			// a double-acting one holds with the difference of its chambers.
			return _doubleActing ? 10 * (_pressA - _pressB) + 2 * position : 120 + 2.8 * position;
		}

		private float SetPoint()
		{
			return _digital ? _digitalSp : (float)AnalogSetPoint(_last);
		}

		private double Target()
		{
			double target = SetPoint();
			if (_revIn) target = 100 - target;
			if (_clampL && target < _pvLo) return 0;
			if (_clampH && target > _pvHi) return 100;
			return Math.Min(_pvHi, Math.Max(_pvLo, target));
		}

		private double Pv()
		{
			return 100.0 * (Raw() - _poMin) / (_poMax - _poMin == 0 ? 1 : _poMax - _poMin);
		}

		private int Raw()
		{
			return (int)Math.Round(RawClosed + (RawOpen - RawClosed) * _x / 100);
		}

		private float Read(Func<float> value)
		{
			lock (_lock)
			{
				Advance(DateTime.Now);
				return value();
			}
		}

		/// <summary>
		/// Moves the state on to the given time in steps of 5 ms.
		/// </summary>
		private void Advance(DateTime now)
		{
			const double dt = 0.005;
			var seconds = (now - _last).TotalSeconds;
			// After a long pause only the last minute is simulated.
			if (seconds > 60) _last = now.AddSeconds(-60);

			while ((now - _last).TotalSeconds >= dt)
			{
				_last = _last.AddSeconds(dt);
				Step(dt);
			}
		}

		private void Step(double dt)
		{
			var drive = FunctionDrive();
			double wanted;
			double pressureTarget;

			if (drive == null)
			{
				// PI controller with a speed limit; the actuator follows with a lag, so a high Kp
				// overshoots and a low one creeps.
				var error = Target() - Pv();
				// The integral works only near the set point, so long moves do not wind it up.
				if (_ti > 0 && Math.Abs(error) < 2) _integral = Math.Max(-2, Math.Min(2, _integral + error * dt / _ti));
				wanted = _kp * (error + _integral);
				if (Math.Abs(wanted) < 0.3) wanted = 0;
				// A double-acting actuator drifts towards the chamber with the higher pressure
				// setting, against the controller.
				if (_doubleActing) wanted += 0.2 * (_pressA - _pressB);
				pressureTarget = HoldingPressure(_x);

				_blockedSeconds = Math.Abs(error) > 5 ? _blockedSeconds + dt : 0;
				if (_blockedSeconds > 30) _blocked = true;
			}
			else
			{
				wanted = drive.Value * 1000.0;
				pressureTarget = drive.Value > 0 ? 600 : drive.Value < 0 ? 0 : HoldingPressure(_x);
			}

			wanted = Math.Max(-SpeedDown(), Math.Min(SpeedUp(), wanted));
			_v += (wanted - _v) * dt / 0.15;
			_x += _v * dt;
			if (_x < 0 || _x > 100)
			{
				_x = Math.Max(0, Math.Min(100, _x));
				_v = 0;
			}
			_pressure += (pressureTarget - _pressure) * dt / 0.5;
			_temperature = Temperature(_last);

			CountCycles();
			Record();

			_pvSeconds[Math.Max(0, Math.Min(19, (int)(Pv() / 5)))] += dt;
			_tpSeconds[Math.Max(0, Math.Min(29, (int)((_temperature + 40) / 5)))] += dt;
			_minTemperature = Math.Min(_minTemperature, (float)_temperature);
			_maxTemperature = Math.Max(_maxTemperature, (float)_temperature);

			for (int i = 0; i < _loopStepTimes.Length; i++)
				_loopStepTimes[i] = (byte)Math.Max(_loopStepTimes[i], 2 + i);
		}

		private void CountCycles()
		{
			// A cycle is a change of direction after a move of more than 1 %.
			var direction = _v > 0.5 ? 1 : _v < -0.5 ? -1 : 0;
			if (direction == 0) return;
			if (direction != _direction && Math.Abs(_x - _turnPosition) > 1)
			{
				if (_direction != 0)
				{
					_cycles++;
					_reversals.Enqueue(_last);
				}
				_direction = direction;
				_turnPosition = _x;
			}
			else if (direction == _direction)
			{
				_turnPosition = direction > 0 ? Math.Max(_turnPosition, _x) : Math.Min(_turnPosition, _x);
			}

			while (_reversals.Count > 0 && (_last - _reversals.Peek()).TotalSeconds > 60)
				_reversals.Dequeue();
			if (_reversals.Count > 30) _unstable = true;
		}

		private void Record()
		{
			if (_recorded >= _recordCount) return;
			if ((_last - _recordStart).TotalSeconds < _recorded * _samplingSeconds) return;

			_records[_recorded, 0] = (short)Math.Round(Pv() * 100);
			_records[_recorded, 1] = (short)Math.Round(Target() * 100);
			_records[_recorded, 2] = (short)Math.Round(_temperature * 10);
			_records[_recorded, 3] = (short)Math.Round(_pressure * 100 / 8);
			_recorded++;
		}

		private byte[] Records(int start, int fields)
		{
			var reply = new List<byte>();
			for (int i = start; i < start + 10; i++)
				for (int f = 0; f < fields; f++)
					reply.AddRange(Short(i < _recorded ? _records[i, f] : 0));
			return reply.ToArray();
		}

		#endregion

		#region History and diagnostics

		private void AddEvent(byte code)
		{
			// The newest event is the last of the 16 slots.
			Array.Copy(_events, 1, _events, 0, 15);
			_events[15] = code;
		}

		private byte[] DiagnosticData()
		{
			var flags = new bool[40];
			flags[8] = _temperature > 85;
			flags[9] = _temperature < -40;
			flags[18] = _blocked;
			flags[19] = _digital;
			flags[20] = !_calibrated;
			flags[23] = _poMax - _poMin < 10000;
			flags[24] = TotalWorkSeconds() / 3600 > 43800;
			flags[25] = _cycles > 500000;
			flags[26] = _temperature < -20 || _temperature > 70;
			flags[27] = _pvHi - _pvLo < 30;
			flags[28] = _unstable;
			flags[29] = _doubleActing && Math.Min(_pressA, _pressB) < 10;
			flags[35] = true; // pressure sensor fitted

			var data = new byte[16];
			for (int i = 0; i < flags.Length; i++)
				if (flags[i]) data[i / 8] |= (byte)(1 << (i % 8));
			// Counters and times in the device's (little-endian) order.
			BitConverter.GetBytes(_errors).CopyTo(data, 5);
			BitConverter.GetBytes(_frames).CopyTo(data, 9);
			BitConverter.GetBytes(_maxAnswerDelay).CopyTo(data, 13);
			data[15] = _maxByteGap;
			return data;
		}

		private double TotalWorkSeconds()
		{
			return _tpSeconds.Sum();
		}

		private void ClearDiagnosticData(byte group)
		{
			// The groups of ApisCommand213.DiagnosticDataType.
			switch (group)
			{
				case 0:
					_frames = 0;
					_errors = 0;
					break;
				case 1:
					Array.Clear(_loopStepTimes, 0, _loopStepTimes.Length);
					break;
				case 2:
					_maxAnswerDelay = 0;
					_maxByteGap = 0;
					break;
				case 3:
					_blocked = false;
					_unstable = false;
					_reversals.Clear();
					break;
				default:
					CommandStatus = TooLarge;
					break;
			}
		}

		#endregion

		#region Encoding

		private static double Weight(int bin, int bins, double mean, double width)
		{
			double sum = 0;
			for (int i = 0; i < bins; i++)
				sum += Math.Exp(-Math.Pow((i - mean) / width, 2) / 2);
			return Math.Exp(-Math.Pow((bin - mean) / width, 2) / 2) / sum;
		}

		private static byte Bool(bool value) => value ? (byte)1 : (byte)0;

		private static byte[] Floats(params float[] values)
		{
			var data = new byte[values.Length * 4];
			for (int i = 0; i < values.Length; i++)
				HartCommand.SetFloatValue(values[i], data, i * 4);
			return data;
		}

		private static byte[] Short(double value)
		{
			var s = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(value)));
			return new[] { (byte)(s >> 8), (byte)s };
		}

		private static byte[] Ushort(int value)
		{
			return new[] { (byte)(value >> 8), (byte)value };
		}

		#endregion
	}
}
