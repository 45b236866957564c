/*
 * Applies command 140 writes to the device stub and reports its current output settings, using
 * Command140 for both the parsing and the encoding of bytes.
 */
using Hart.MptSpecific.Commands;
using Hart.Universal;

namespace Hart.MptSpecific.Mocks.CommandStubs
{
	internal class Command140Stub : HartCommand
	{
		private readonly DeviceStub _device;

		public Command140Stub(DeviceStub device)
			: base(140, device.Device, string.Empty)
		{
			_device = device;
		}

		public override bool SetData(byte[] data)
		{
			// Only the properties parsed by SetData are read afterwards, so the constructor values
			// here don't affect the result.
			Command140 c = new Command140(
				Device,
				default(AnalogOutputMode),
				default(SSModFlags),
				0);

			if (c.SetData(data))
			{
				_device.AnalogOutputMode = c.AnalogOutputMode;

				// A one-byte write changes only the mode; the mask and current keep their stored
				// values because Command140 leaves them null for payloads shorter than seven
				// bytes.
				if (c.AlarmMask.HasValue)
				{
					_device.AlarmMask = c.AlarmMask.Value;
				}

				if (c.CustomAlarmCurrent.HasValue)
				{
					_device.CustomAlarmCurrent = c.CustomAlarmCurrent.Value;
				}

				return true;
			}

			return false;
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
