using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command142Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;

		#endregion


        #region Constructors 

		/// <summary>
		/// Initializes a new instance of the <see cref="Command142Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command142Stub(DeviceStub device) : base(142, device.Device, string.Empty)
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
		    // Read reply reuses Command141 so it carries the values last written through command
		    // 141.
		    var command = new Command141(_device.Device, _device.Alarms, _device.Filtration, _device.Aifb0, _device.Aifb1);
		    return command.GetData();
		}

		#endregion
	}
}
