using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command242Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command242Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command242Stub(DeviceStub device) : base(242, device.Device, string.Empty)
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
			// Zero is a placeholder; SetData fills StartPointRad from the request.
			var command = new Command242(Device, 0);

			if (command.SetData(data))
			{
				// Stored on the device so commands 242 and 243 both report it.
				_device.StartPointRad = command.StartPointRad;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
			var command = new Command242(Device, _device.StartPointRad);
			return command.GetData();
		}

		#endregion
	}
}
