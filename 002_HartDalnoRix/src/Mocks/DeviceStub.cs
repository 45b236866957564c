/*
 * Stands in for a device. It holds the LCD, keys and user unit settings and hands each incoming
 * command number to a stub command that reads or writes them. All four stubs share this one
 * instance, so a write through 132 or 244 shows up in the next 133 or 245 read.
 */
using Hart.DalnoRix.DataTypes;
using Hart.DalnoRix.Mocks.CommandStubs;
using Hart.Universal;
using Hart.Universal.Mocks;
using System.Linq;

namespace Hart.DalnoRix.Mocks
{
	public class DeviceStub : DeviceStubBase
	{
		readonly System.Collections.Generic.Dictionary<byte, HartCommand> _commands;

		public DeviceStub(Device device) : base(device)
		{
			// Keyed by each stub's CmdNo; ToDictionary would throw if two stubs had the same
			// number.
			_commands = new HartCommand[]
			{
				new Command132Stub(this),
				new Command133Stub(this),
				new Command244Stub(this),
				new Command245Stub(this)
			}.ToDictionary(c => c.CmdNo, c => c);
		}

		/// <summary>
		/// These start values match Command132's short constructor.
		/// </summary>
		public LcdLocalControl LocalControl { get; set; } = LcdLocalControl.Enabled;
		public LcdMeterConfiguration MeterConfig { get; set; } = LcdMeterConfiguration.IntegralLCD;
		public LcdMeterDisplayMode MeterDispMode { get; set; } = LcdMeterDisplayMode.LeftRotation;
		public byte MeterDispEBiasCnt { get; set; } = 10;
		public LcdMeterDisplayVariable MeterDispVar { get; set; }
		public LcdMeterDisplayDecimalPoint MeterDispDecPoint { get; set; }

		/// <summary>
		/// UserUnit starts as null, which Command244 encodes as an all-space name.
		/// </summary>
		public string UserUnit { get; set; }
		public float UserShift { get; set; }
		public float UserAmpl { get; set; }

		protected override HartCommand OnProcessFrame(byte commandNumber)
		{
			// Numbers that have no stub, such as 242 and 243, get null.
			if (!_commands.ContainsKey(commandNumber))
				return null;
			return _commands[commandNumber];
		}
	}
}
