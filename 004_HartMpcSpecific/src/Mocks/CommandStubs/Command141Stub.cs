using Hart.MpcSpecific.Commands;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
    /// <summary>
    /// Command stub for mock testing
    /// </summary>
    /// <seealso cref="Hart.Universal.HartCommand" />
    internal class Command141Stub : HartCommand
    {
        #region Fields

		private readonly DeviceStub _device;

        #endregion

        #region Constructors 
        /// <summary>
        /// Initializes a new instance of the <see cref="Command141Stub"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public Command141Stub(DeviceStub device) : base(141, device.Device, string.Empty)
        {
			_device = device;
        }
        /// <summary>
        /// Resorts the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public override bool SetData(byte[] data)
        {
			// Zero arguments are placeholders; SetData fills the values from the request.
			var command = new Command141(_device.Device, 0, 0, 0, 0);
			if (command.SetData(data))
			{
				// Values reach the shared device only when parsing succeeds, so a failed write
				// leaves earlier settings.
				_device.Alarms = command.Alarms;
				_device.Filtration = command.Filtration;
				_device.Aifb0 = command.Aifb0;
				_device.Aifb1 = command.Aifb1;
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
			var command = new Command141(_device.Device, _device.Alarms, _device.Filtration, _device.Aifb0, _device.Aifb1);
			return command.GetData();
		}
        #endregion
    }
}
