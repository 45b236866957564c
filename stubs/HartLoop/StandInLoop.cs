// Stands in for a HART loop of field devices (the wire behind the Bluetooth HART modem): the
// simulated devices are the project's own Hart.*.Mocks device stubs, composed as 009
// Modules/DemoMode.cs composes them, each on its own poll address and tag. A request frame goes to
// the devices whose address it names and the first answer comes back as a slave frame.
using System;
using System.Collections.Generic;
using System.Linq;
using Hart.Frames;
using Hart.Universal.Mocks;
using Hart.Universal.Tables;

using DeviceStub = Hart.Universal.Mocks.DeviceStub;

namespace StandIn.HartLoop
{
	public partial class StandInLoop
	{
		private readonly List<IDeviceStub> _devices = new List<IDeviceStub>();

		/// <summary>
		/// The loop with its devices: three transmitters as in demo mode (MPC, MPT, MSP1), one
		/// device of another manufacturer, the valve positioners (AddPositioners) and, for each
		/// transmitter, the answers the mocks lack (AddAnswers).
		/// </summary>
		public static StandInLoop Create()
		{
			var loop = new StandInLoop();
			loop.AddTransmitters();
			loop.AddPositioners();
			return loop;
		}

		/// <summary>
		/// Stand-in valve positioners (StandInPositioner.cs) are added here with Add.
		/// </summary>
		partial void AddPositioners();

		/// <summary>
		/// Gets the stubs of one transmitter (the universal DeviceStub first, then its specific
		/// stubs) before they are composed; stubs answering commands the mocks lack are added to
		/// the list here.
		/// </summary>
		partial void AddAnswers(List<IDeviceStub> stubs);

		/// <summary>
		/// A device (or one more responder for a device already on the loop: stubs sharing a
		/// Device are asked in the order added, the first answer wins).
		/// </summary>
		public void Add(IDeviceStub device)
		{
			lock (_devices)
				_devices.Add(device);
		}

		public IReadOnlyList<IDeviceStub> Devices
		{
			get
			{
				lock (_devices)
					return _devices.ToList();
			}
		}

		/// <summary>
		/// The slave frame answering a master frame, or null when no device on the loop answers.
		/// </summary>
		public HartFrame Answer(HartFrame request)
		{
			if (request.Delimiter != HartFrame.MasterToSlaveShortFrame && request.Delimiter != HartFrame.MasterToSlaveLongFrame)
				return null;

			lock (_devices)
			{
				var isLong = request.Delimiter == HartFrame.MasterToSlaveLongFrame;

				// Command 11 goes to every device at once (broadcast address); only the device
				// whose tag (its command 13 reply starts with it) equals the request's answers.
				if (isLong && request.Command == 11)
					return AnswerCommand11(request);

				IDeviceStub addressed = null;
				foreach (var stub in _devices)
				{
					if (!IsAddressed(request, stub.Device))
						continue;

					addressed = stub;
					var response = stub.ProcessFrame(request.Command, request.Data);
					if (response != null)
						return Reply(request, stub, response);
				}

				// The device is there but knows no such command: it answers with the status set
				// (64, command not implemented).
				return addressed == null ? null : Reply(request, addressed, new byte[0]);
			}
		}

		private HartFrame AnswerCommand11(HartFrame request)
		{
			var broadcast = (request.Address[0] & 0x3F) == 0 && request.Address.Skip(1).All(b => b == 0);

			foreach (var device in _devices.Select(d => d.Device).Distinct().ToList())
			{
				if (!broadcast && !IsAddressed(request, device))
					continue;

				var tag = Ask(device, 13, new byte[0]);
				if (tag == null || tag.Item2.Length < 6 || request.Data.Length < 6 || !tag.Item2.Take(6).SequenceEqual(request.Data.Take(6)))
					continue;

				var identity = Ask(device, 0, new byte[0]);
				if (identity != null)
					return Reply(request, identity.Item1, identity.Item2);
			}

			return null;
		}

		private Tuple<IDeviceStub, byte[]> Ask(Hart.Universal.Device device, byte command, byte[] data)
		{
			foreach (var stub in _devices.Where(s => s.Device == device))
			{
				var response = stub.ProcessFrame(command, data);
				if (response != null)
					return Tuple.Create(stub, response);
			}

			return null;
		}

		private static bool IsAddressed(HartFrame request, Hart.Universal.Device device)
		{
			if (request.Delimiter == HartFrame.MasterToSlaveShortFrame)
				return new ShortAddress(request.Address[0], true).Equals(new ShortAddress(device.PollAddress, true));

			return new LongAddress(request.Address).Equals(new LongAddress(device.ManufacturerId, device.DeviceType, device.DeviceId, true));
		}

		private static HartFrame Reply(HartFrame request, IDeviceStub stub, byte[] data)
		{
			var device = stub.Device;
			var delimiter = request.Delimiter == HartFrame.MasterToSlaveShortFrame
				? HartFrame.SlaveToMasterShortFrame
				: HartFrame.SlaveToMasterLongFrame;

			// A slave answers with its response preambles (command 59); 5 until one is set.
			var preambles = device.ResponsePreambles >= 2 && device.ResponsePreambles <= 20 ? device.ResponsePreambles : 5;
			var statuses = new[] { stub.CommandStatus, (byte)device.FieldDeviceStatus.Value };

			return new HartFrame(preambles, delimiter, request.Address, request.Command, statuses, data);
		}

		private void AddTransmitters()
		{
			var random = new Random();

			// A universal mock with readings drawn as demo mode draws them.
			DeviceStub Transmitter(byte deviceType, uint deviceId, byte pollAddress, string tag, string descriptor, UnitCodes pvUnit)
			{
				return new DeviceStub
				{
					ManufacturerId = 188,
					DeviceType = deviceType,
					DeviceId = deviceId,
					PollAddress = pollAddress,
					Tag = tag,
					Descriptor = descriptor,
					Pv = () => (float)random.Next(0, 10000) / 100, PvUnit = pvUnit,
					Sv = () => (float)random.Next(1500, 3500) / 100, SvUnit = UnitCodes.Celsius,
					Tv = () => (float)random.Next(1500, 3500) / 100, TvUnit = UnitCodes.Celsius,
					Fv = () => (float)random.Next(1500, 3500) / 100, FvUnit = UnitCodes.Celsius,
					Current = () => (float)random.Next(390, 2100) / 100,
					Por = () => (float)random.Next(0, 10000) / 100,
					LowerSensorLimit = -1.0f,
					UpperSensorLimit = 101.0f,
					UpperRangeValue = 100.0f,
					Damping = 0.3f
				};
			}

			// An MPC pressure transmitter (type 123) with the LCD meter, as demo mode's DEMO1.
			var mpc = Transmitter(123, 200123, 1, "PT-101", "MPC LOOP", UnitCodes.kPa);
			AddTransmitter(
				mpc,
				new Hart.DalnoRix.Mocks.DeviceStub(mpc.Device)
				{
					MeterDispDecPoint = Hart.DalnoRix.DataTypes.LcdMeterDisplayDecimalPoint.XXX_XX
				},
				new Hart.MpcSpecific.Mocks.DeviceStub(mpc.Device)
				{
					LongTag = "Loop APC Transducer"
				});

			// An older MPC pressure transmitter (type 125), whose alarms follow the MPC3 layout.
			var mpc3 = Transmitter(125, 200125, 7, "PT-107", "MPC3 LOOP", UnitCodes.kPa);
			AddTransmitter(
				mpc3,
				new Hart.DalnoRix.Mocks.DeviceStub(mpc3.Device)
				{
					MeterDispDecPoint = Hart.DalnoRix.DataTypes.LcdMeterDisplayDecimalPoint.XXX_XX
				},
				new Hart.MpcSpecific.Mocks.DeviceStub(mpc3.Device));

			// An MSP1 differential pressure transmitter (type 115), as demo mode's DEMO2.
			var msp = Transmitter(115, 200115, 2, "PDT-102", "MSP1 LOOP", UnitCodes.kPa);
			msp.PrimaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.CisnienieRoznicowe;
			msp.SecondaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.TemperaturaCzujnikaPt1;
			msp.TertiaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.CisnieniePt1;
			msp.QuaternaryVariableAssignments = Hart.Msp1Specific.DeviceVariableCodes.CisnieniePt2;
			AddTransmitter(
				msp,
				new Hart.Msp1Specific.Mocks.DeviceStub(msp.Device)
				{
					LongTag = "Loop MSP Transducer"
				},
				new Hart.DalnoRix.Mocks.DeviceStub(msp.Device)
				{
					MeterDispDecPoint = Hart.DalnoRix.DataTypes.LcdMeterDisplayDecimalPoint.XXX_XX
				},
				new Hart.MpcSpecific.Mocks.DeviceStub(msp.Device));

			// An MPT temperature transmitter (type 122), as demo mode's DEMO3.
			var mpt = Transmitter(122, 200122, 3, "TT-103", "MPT LOOP", UnitCodes.Celsius);
			AddTransmitter(
				mpt,
				new Hart.DalnoRix.Mocks.DeviceStub(mpt.Device)
				{
					MeterDispDecPoint = Hart.DalnoRix.DataTypes.LcdMeterDisplayDecimalPoint.XXX_XX
				},
				new Hart.MptSpecific.Mocks.DeviceStub(mpt.Device));

			// A transmitter of another manufacturer (38), which the app lists but does not support.
			var other = new DeviceStub
			{
				ManufacturerId = 38,
				DeviceType = 6,
				DeviceId = 381006,
				PollAddress = 5,
				Tag = "FT-105",
				Descriptor = "OTHER MAKE",
				Pv = () => (float)random.Next(0, 10000) / 100, PvUnit = UnitCodes.kPa,
				Current = () => (float)random.Next(390, 2100) / 100
			};
			Add(new DeviceStubComposite(other));
		}

		private void AddTransmitter(params IDeviceStub[] stubs)
		{
			var list = stubs.ToList();
			AddAnswers(list);
			Add(new DeviceStubComposite(list.ToArray()));
		}
	}
}
