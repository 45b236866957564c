using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command136Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;

		private byte _container;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command136Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command136Stub(DeviceStub device) : base(136, device.Device, string.Empty)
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
			if (data.Length < 1)
				return false;

			// The requested container index is remembered for GetData, which serves it from the
			// shared table.
			_container = data[0];

			return true;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
			// Uses Command135 to encode, so the read reply matches the layout written by command
			// 135.
			var command = new Command135(_device.Device, _container, _device.GetLinTable(_container));
			return command.GetData();
		}
		#endregion
	}
}
