using System.Text;
using Hart.Universal;

namespace Hart.MpcSpecific.Mocks.CommandStubs
{
	/// <summary>
	/// Command stub for mock testing
	/// </summary>
	/// <seealso cref="Hart.Universal.HartCommand" />
	internal class Command231Stub : HartCommand
	{
		#region Fields

		private readonly DeviceStub _device;


		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command231Stub"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		public Command231Stub(DeviceStub device) : base(231, device.Device, string.Empty)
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
			// The reply is always 16 bytes: the product code is padded with spaces and cut at 16
			// bytes.
			byte[] sendingBuffer = new byte[16];
			// Sixteen spaces ensure at least 16 characters exist to encode, so short codes do not
			// throw.
			new UTF8Encoding().GetBytes((_device.ProductCode + "                "), 0, 16, sendingBuffer, 0);
			return sendingBuffer;
		}

		#endregion
	}
}
