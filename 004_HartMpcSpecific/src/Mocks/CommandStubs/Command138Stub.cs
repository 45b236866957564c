using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command138Stub : HartCommand
	{
		#region Fields

		private byte _undoType;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command138Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command138Stub(DeviceStub device) : base(138, device.Device, string.Empty)
		{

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

            // The stored byte is echoed back unchanged by GetData.
            _undoType = data[0];
            return true;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
		    return new byte[] { _undoType };
		}

	    #endregion
	}
}
