/*
 * Applies command 146 sensor-setup writes to the device stub and reads them back, using Command146
 * for both parsing and encoding.
 */
using Hart.MptSpecific.Commands;
using Hart.Universal;

namespace Hart.MptSpecific.Mocks.CommandStubs
{
	internal class Command146Stub : HartCommand
	{
		private readonly DeviceStub _device;

		public Command146Stub(DeviceStub device)
			: base(146, device.Device, string.Empty)
		{
			_device = device;
		}

		public override bool SetData(byte[] data)
		{
			// These enum values only satisfy the constructor; on success the parsed properties
			// replace all five stub settings.
			Command146 c = new Command146(
				Device,
				InputRanges._100_mV,
				SensorConnections._2_Wire,
				CjcTypes.NoCJC,
				SensorTypes.None,
				MeasureTypeCodes.SV1);

			// When the payload is rejected, nothing on the stub changes.
			if (c.SetData(data))
			{
				_device.InputRange = c.InputRange;
				_device.SensorConnection = c.SensorConnection;
				_device.CjcType = c.CjcType;
				_device.SensorType = c.SensorType;
				_device.MeasureType = c.MeasureType;

				return true;
			}

			return false;
		}

		public override byte[] GetData()
		{
			Command146 c = new Command146(
				Device,
				_device.InputRange,
				_device.SensorConnection,
				_device.CjcType,
				_device.SensorType,
				_device.MeasureType);

			return c.GetData();
		}
	}
}
