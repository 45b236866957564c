/*
 * Runs one request against a stub device and records the resulting response code in CommandStatus
 * for the caller to read after ProcessFrame.
 */
namespace Hart.Universal.Mocks
{
	public class DeviceStubBase : IDeviceStub
	{
		public DeviceStubBase(Device device)
		{
			Device = device;
		}

		public Device Device { get; }

		public byte CommandStatus { get; set; }


		public byte[] ProcessFrame(byte commandNumber, byte[] data)
		{
			var command = OnProcessFrame(commandNumber);

			if(command != null)
			{
				CommandStatus = 0;

				// A command may set CommandStatus during SetData. If it rejects the data without
				// doing so, status 5 is reported with an empty response.
				if(command.SetData(data)) return command.GetData();
				if(CommandStatus == 0) CommandStatus = 5;

				return new byte[0];
			}

			CommandStatus = 64;
			return null;
		}

		protected virtual HartCommand OnProcessFrame(byte commandNumber)
		{
			return null;
		}
	}
}
