/*
 * Stores command 144 writes on the device stub and returns the stored values on read, both through
 * Command144's 23-byte layout.
 */
using Hart.MptSpecific.Commands;
using Hart.Universal;

namespace Hart.MptSpecific.Mocks.CommandStubs
{
	internal class Command144Stub : HartCommand
	{
		private readonly DeviceStub _device;

		public Command144Stub(DeviceStub device)
			: base(144, device.Device, string.Empty)
		{
			_device = device;
		}

		public override bool SetData(byte[] data)
		{
			// These constructor values are never encoded; SetData fills separate properties, and
			// those are copied onto the stub below.
			Command144 c = new Command144(
				Device,
				default(Universal.Tables.UnitCodes),
				0,
				default(Universal.Tables.UnitCodes),
				0, 
				0,
				0,
				0);

			if (c.SetData(data))
			{
				// All seven stub fields are overwritten together. The parsed wire compensation
				// unit is not kept, so reads always report the unit that Command144 writes.
				_device.ExternalCjcUnit = c.ExternalCjcUnit;
				_device.ExternalCjcValue = c.ExternalCjcValue;
				_device.BiasUnit = c.BiasUnit;
				_device.BiasChan0 = c.BiasChan0;
				_device.BiasChan1 = c.BiasChan1;
				_device.WireResComp0 = c.WireResComp0;
				_device.WireResComp1 = c.WireResComp1;

				return true;
			}

			return false;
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
				_device.WireResComp1);

			return c.GetData();
		}
	}
}
