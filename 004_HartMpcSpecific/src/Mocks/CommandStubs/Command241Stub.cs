using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command241Stub : HartCommand
	{

		#region Fields

		private readonly DeviceStub _device;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command241Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command241Stub(DeviceStub device)
			: base(241, device.Device, string.Empty)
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
			// Read reply uses Command240 so it returns the tag written through command 240.
			var command = new Command240(Device, _device.LongTag);
			return command.GetData();
		}

		#endregion
	}
}
