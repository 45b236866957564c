using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command240Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command240Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command240Stub(DeviceStub device) : base(240, device.Device, string.Empty)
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
			// An empty tag is a placeholder; SetData fills LongTag from the request.
			var command = new Command240(Device, string.Empty);

			if (command.SetData(data))
			{
				// Stored on the device so commands 240 and 241 both report it.
				_device.LongTag = command.LongTag;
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
			var command = new Command240(Device, _device.LongTag);
			return command.GetData();
		}

		#endregion
	}
}
