/*
 * Answers read command 143 by encoding the stub's CJC, bias and wire compensation values with
 * Command144. This gives the 23-byte layout that Command143.SetData parses. The wire compensation
 * unit byte comes from Command144, not from the stub.
 */
namespace Hart.MptSpecific.Mocks.CommandStubs
{
	using Hart.MptSpecific.Commands;
	using Hart.Universal;

	internal class Command143Stub : HartCommand
	{
		private readonly DeviceStub _device;

		public Command143Stub(DeviceStub device)
			: base(143, device.Device, string.Empty)
		{
			_device = device;
		}

		public override byte[] GetData()
		{
			Command144 c = new Command144(
				Device,
				_device.ExternalCjcUnit,
				_device.ExternalCjcValue,
				_device.BiasUnit,
				_device.BiasChan0,
				_device.BiasChan1,
				_device.WireResComp0,
				_device.WireResComp1
				);

			return c.GetData();
		}
	}
}
