using System;
using System.Collections.Generic;
using System.Linq;
using Hart.MpcSpecific.Mocks.CommandStubs;
using Hart.Universal;
using Hart.Universal.Mocks;

namespace Hart.MpcSpecific.Mocks
{
	/// <summary>
	/// Device stub imitates real device behavior
	/// </summary>
	public class DeviceStub : DeviceStubBase
	{
		#region Fiels

		/// <summary>
		/// Keyed by command number, so two stubs with the same CmdNo would make ToDictionary throw
		/// in the constructor.
		/// </summary>
		private readonly Dictionary<Byte, HartCommand> _commands;
		/// <summary>
		/// Tables are created lazily by GetLinTable and shared by the stubs for commands 135 and
		/// 136.
		/// </summary>
		private readonly Dictionary<Int32, Point[]> _linPoints = new Dictionary<Int32, Point[]>();

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceStub" /> class.
		/// </summary>
		/// <param name="device">Device</param>
		public DeviceStub(Device device)
			: base(device)
		{
			// Only these command numbers are answered; any other number yields null from
			// OnProcessFrame.
			_commands = new HartCommand[]
			{
				new Command130Stub(this),
				new Command131Stub(this),
				new Command135Stub(this),
				new Command136Stub(this),
				new Command138Stub(this),
				new Command141Stub(this),
				new Command142Stub(this),
				new Command231Stub(this),
				new Command240Stub(this),
				new Command241Stub(this),
				new Command242Stub(this),
				new Command243Stub(this)
			}.ToDictionary(c => c.CmdNo, c => c);
		}

		#endregion

		#region Public members



		/// <summary>
		/// Product code
		/// </summary>
		public String ProductCode { get; set; } = "APC-2000 Stub";

		/// <summary>
		/// Represents alarms byte for test
		/// </summary>
		public Byte Alarms { get; set; }
		
		/// <summary>
		/// Represents filtration byte for test
		/// </summary>
		public Byte Filtration { get; set; }
		
		/// <summary>
		/// Represents AIFB0 byte for test
		/// </summary>
		public Byte Aifb0 { get; set; }
		
		/// <summary>
		/// Represents AIFB1 byte for test
		/// </summary>
		public Byte Aifb1 { get; set; }

		/// <summary>
		/// Property for storing start point for lin function
		/// </summary>
		public Single StartPointRad { get; set; }

		/// <summary>
		/// Represents long tag
		/// </summary>
		public String LongTag { get; set; } = String.Empty;

		/// <summary>
		/// Gets lin table by index
		/// </summary>
		/// <param name="index">index</param>
		/// <returns>lin points</returns>
		public Point[] GetLinTable(Int32 index)
		{
			// An unknown index gets a fresh three-point table, so reads never fail and later
			// writes land in the same array.
			if (!_linPoints.ContainsKey(index))
				_linPoints.Add(index, new Point[3]);

			// The array itself is returned, so callers that assign its elements change the stored
			// table.
			return _linPoints[index];
		}

		#endregion


		#region ProtectedMembers

		/// <summary>
		/// Called when [process frame].
		/// </summary>
		/// <param name="commandNumber">The command.</param>
		/// <returns>command for processing</returns>
		protected override HartCommand OnProcessFrame(Byte commandNumber)
		{
			// Returning null signals the base class that the command is not supported.
			if (!_commands.ContainsKey(commandNumber))
				return null;

			return _commands[commandNumber];
		}

		#endregion
	}
}
