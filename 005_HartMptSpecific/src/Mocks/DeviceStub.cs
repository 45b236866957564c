/*
 * Simulates a transmitter by mapping command numbers to stub commands that read and write the
 * configuration properties on this object. The constructor builds one handler per supported
 * number. The stubs for 138 to 149 translate payloads through the real command classes, so reads
 * and writes use the same byte layouts. The generic stubs for 202, 203 and 220 to 223 only echo
 * the last bytes written to them. OnProcessFrame returns the handler for a number, or null when
 * none is registered.
 */
using System.Collections.Generic;
using System.Linq;
using Hart.MptSpecific.Commands;
using Hart.MptSpecific.Mocks.CommandStubs;
using Hart.Universal;
using Hart.Universal.Commands;
using Hart.Universal.Mocks;
using Hart.Universal.Tables;

namespace Hart.MptSpecific.Mocks
{
	public class DeviceStub : DeviceStubBase
	{
		private readonly Dictionary<byte, HartCommand> _commands;

		public DeviceStub(Device device)
			: base(device)
		{
			// ToDictionary throws on a duplicate CmdNo, so each command number may appear only
			// once in this list.
			_commands = new HartCommand[]
				{
#region Command stubs

					new Command138Stub(this),
					new Command139Stub(this),
					new Command140Stub(this),
					new Command143Stub(this),
					new Command144Stub(this),
					new Command145Stub(this),
					new Command146Stub(this),
					new Command148Stub(this),
					new Command149Stub(this),

					new CommandStub(this, 202),
					new CommandStub(this, 203),

					new CommandStub(this, 220),
					new CommandStub(this, 221),
					new CommandStub(this, 222),
					new CommandStub(this, 223)
#endregion
				}
				.ToDictionary(c => c.CmdNo, c => c);
		}

		public AnalogOutputMode AnalogOutputMode { get; set; }

		public SSModFlags AlarmMask { get; set; }

		public float CustomAlarmCurrent { get; set; }

		public UnitCodes ExternalCjcUnit { get; set; }

		public float ExternalCjcValue { get; set; }

		public UnitCodes BiasUnit { get; set; }

		public float BiasChan0 { get; set; }

		public float BiasChan1 { get; set; }

		public float WireResComp0 { get; set; }

		public float WireResComp1 { get; set; }

		/// <summary>
		/// Sixty slots, matching the 60 records the table read helpers ask for by default; stubs
		/// 148 and 149 index these arrays by record number minus one.
		/// </summary>
		public Point[] OutTable { get; set; } = new Point[60];

		public Point[] InTable { get; set; } = new Point[60];

		public InputRanges InputRange { get; set; }

		public SensorConnections SensorConnection { get; set; }

		public CjcTypes CjcType { get; set; }

		public SensorTypes SensorType { get; set; }

		public MeasureTypeCodes MeasureType { get; set; }

		public UserTableInfo OutTableInfo { get; set; }

		public UserTableStatusFlags OutTableStatus { get; set; }

		public UserTableInfo InTableInfo { get; set; }

		public UserTableStatusFlags InTableStatus { get; set; }

		protected override HartCommand OnProcessFrame(byte commandNumber)
		{
			// An unregistered command number yields null rather than throwing.
			if (!_commands.ContainsKey(commandNumber))
			{
				return null;
			}

			return _commands[commandNumber];
		}
	}
}
