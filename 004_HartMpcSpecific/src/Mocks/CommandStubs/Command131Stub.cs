using Hart.MpcSpecific.Commands;
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command131Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command131Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command131Stub(DeviceStub device) : base(131, device.Device, string.Empty)
		{
			_device = device;
		}

		#endregion

		#region Public members

		/// <summary>
		/// Unit of lower trim point
		/// </summary>
		/// <value>
		/// The unit.
		/// </value>
		public UnitCodes Unit { get; set; } = UnitCodes.kPa;

		/// <summary>
		/// Lower trim-point
		/// </summary>
		/// <value>
		/// The lower trim point.
		/// </value>
		public float LowerTrimPoint { get; set; } = 100;

		#endregion

		#region Overrides

		/// <summary>
		/// Resorts the data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public override bool SetData(byte[] data)
		{
			// Same 6-byte layout as command 130: channel, unit, 4-byte float.
			if (data.Length < 6)
				return false;

			Chan = data[0];
			Unit = (UnitCodes)data[1];
			LowerTrimPoint = GetFloatValue(data, 2);

			return true;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
			// The reply is encoded by the real Command131 from the last written values.
			var command = new Command131(_device.Device, Chan, Unit, LowerTrimPoint);
			return command.GetData();
		}

		#endregion


		#region Private members

		public byte Chan { get; set; }

		#endregion
	}
}
