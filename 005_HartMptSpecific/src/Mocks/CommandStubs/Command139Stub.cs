/*
 * Answers read command 139 by encoding the stub's output mode, alarm mask and alarm current with
 * Command140, so reads return the same seven-byte layout that writes use.
 */
namespace Hart.MptSpecific.Mocks.CommandStubs
{
	using Hart.MptSpecific.Commands;
	using Hart.Universal;

	internal class Command139Stub : HartCommand
	{
		private readonly DeviceStub _device;

		public Command139Stub(DeviceStub device)
			: base(139, device.Device, string.Empty)
		{
			_device = device;
		}

		public override byte[] GetData()
		{
			Command140 c = new Command140(
				Device,
				_device.AnalogOutputMode,
				_device.AlarmMask,
				_device.CustomAlarmCurrent);

			return c.GetData();
		}
	}
}
