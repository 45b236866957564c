/*
 * Answers read command 145 by encoding the stub's input range, sensor connection, CJC type, sensor
 * type and measure type with Command146.
 */
namespace Hart.MptSpecific.Mocks.CommandStubs
{
	using Hart.MptSpecific.Commands;
	using Hart.Universal;

	internal class Command145Stub : HartCommand
	{
		private readonly DeviceStub _device;

		public Command145Stub(DeviceStub device)
			: base(145, device.Device, string.Empty)
		{
			_device = device;
		}

		public override byte[] GetData()
		{
			Command146 c = new Command146(
				Device,
				_device.InputRange,
				_device.SensorConnection,
				_device.CjcType,
				_device.SensorType,
				_device.MeasureType
				);

			return c.GetData();
		}
	}
}
