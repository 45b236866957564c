/*
 * Parses the seven-byte analog output configuration reply. The mode is in byte 0, a big-endian
 * alarm mask in bytes 1 and 2, and the alarm current float starts at offset 3. A shorter reply is
 * rejected and leaves the properties unchanged.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
	public class Command139 : HartCommand
	{
		public Command139(Device device)
			: base(139, device, "Read analog output config")
		{
		}

		public AnalogOutputMode AnalogOutputMode { get; private set; }

		public SSModFlags AlarmMask { get; private set; }

		public float CustomAlarmCurrent { get; private set; }

		public override bool SetData(byte[] data)
		{
			if (data.Length < 7)
			{
				return false;
			}

			this.AnalogOutputMode = (AnalogOutputMode)data[0];
			// High byte first, so bytes 0x01 and 0x02 give mask 0x0102.
			this.AlarmMask = (SSModFlags)((data[1] << 8) + data[2]);
			this.CustomAlarmCurrent = GetFloatValue(data, 3);

			return true;
		}
	}
}
