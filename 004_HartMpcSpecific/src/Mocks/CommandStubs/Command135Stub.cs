using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command135Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;

		private byte _container;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command135Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
        public Command135Stub(DeviceStub device) : base(135, device.Device, string.Empty)
		{
			_device = device;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Resorts the data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public override bool SetData(byte[] data)
		{
			// The table payload is parsed by Command136 and the container index follows it at byte
			// 24.
			if (data.Length < 25)
				return false;

			var command = new Command136(_device.Device, 0);

			// Only the first three points of the parsed table are copied into the shared table.
			command.SetData(data);
			_container = data[24];

			var points = _device.GetLinTable(_container);
			points[0] = command.Table[0];
			points[1] = command.Table[1];
			points[2] = command.Table[2];

			return true;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
			// Echoes the whole stored table for the container chosen by the last write.
			var command = new Command135(_device.Device, _container, _device.GetLinTable(_container));
			return command.GetData();
		}

		#endregion
	}
}
