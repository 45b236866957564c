using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command243Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command243Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command243Stub(DeviceStub device) : base(243, device.Device, string.Empty)
		{
			_device = device;
		}

		 #endregion

		#region Overrides

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
			// Read reply uses Command242 so it returns the value written through command 242.
			var command = new Command242(Device, _device.StartPointRad);
			return command.GetData();
		}

		#endregion
	}
}
