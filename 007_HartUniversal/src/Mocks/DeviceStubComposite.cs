/*
 * Lets several stubs answer as one device: the first stub returning a non-null response wins, and
 * its CommandStatus is copied.
 */
namespace Hart.Universal.Mocks
{
	public class DeviceStubComposite : IDeviceStub
	{
		public DeviceStubComposite(params IDeviceStub[]stubs)
		{
			_stubs = stubs;
		}

		/// <summary>
		/// The address comes from the first stub, so reading it with no stubs throws.
		/// </summary>
		public Device Device => _stubs[0].Device;

		public byte CommandStatus { get; private set; }


		public byte[] ProcessFrame(byte command, byte[] data)
		{
			foreach(var stub in _stubs)
			{
				var response = stub.ProcessFrame(command, data);

				if(response != null)
				{
					CommandStatus = stub.CommandStatus;
					return response;
				}
			}

			CommandStatus = 64;
			return null;
		}


		private readonly IDeviceStub[] _stubs;
	}
}
