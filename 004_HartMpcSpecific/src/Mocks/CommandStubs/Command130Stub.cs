using Hart.MpcSpecific.Commands;
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command130Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command130Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command130Stub(DeviceStub device) : base(130, device.Device, string.Empty)
		{
			_device = device;
		}

		#endregion

		#region Public members

		/// <summary>
		/// Unit of upper trim point
		/// </summary>
		/// <value>
		/// The unit.
		/// </value>
		public UnitCodes Unit { get; set; } = UnitCodes.kPa;

		/// <summary>
		/// Upper trim-point
		/// </summary>
		/// <value>
		/// The upper trim point.
		/// </value>
		public float UpperTrimPoint { get; set; } = 100;

		#endregion

		#region Overrides

		/// <summary>
		/// Resorts the data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public override bool SetData(byte[] data)
		{
			// Request layout: channel byte, unit byte, then a 4-byte float, so 6 bytes minimum.
			if (data.Length < 6)
				return false;

			Chan = data[0];
			Unit = (UnitCodes)data[1];
			UpperTrimPoint = GetFloatValue(data, 2);

			return true;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
			// The reply is built by the real Command130 so the stub echoes the stored channel,
			// unit and point in the same encoding.
			var command = new Command130(_device.Device, Chan, Unit, UpperTrimPoint);
			return command.GetData();
		}

		#endregion


		#region Private members

		/// <summary>
		/// Last channel
		/// </summary>
		/// <value>
		/// The chan.
		/// </value>
		public byte Chan { get; set; }

		#endregion
	}
}
