/*
 * Writes the analog output configuration. The request carries either the mode alone, or the mode
 * followed by the alarm mask and the custom alarm current when both are supplied. SetData decodes
 * either form and fills the optional properties only when at least seven bytes arrive.
 */
namespace Hart.MptSpecific.Commands
{
	using Hart.Universal;

	public class Command140 : HartCommand
	{
		private readonly AnalogOutputMode _mode;
		private readonly SSModFlags? _alarmMask;
		private readonly float? _customAlarmCurrent;

		public Command140(
			Device device,
			AnalogOutputMode mode,
			SSModFlags? alarmMask = null,
			float? customAlarmCurrent = null)
			: base(140, device, "Write analog output config")
		{
			_mode = mode;
			_alarmMask = alarmMask;
			_customAlarmCurrent = customAlarmCurrent;
		}

		public AnalogOutputMode AnalogOutputMode { get; private set; }

		public SSModFlags? AlarmMask { get; private set; }

		public float? CustomAlarmCurrent { get; private set; }

		public override byte[] GetData()
		{
			// If only one of the two optional values is given, both are dropped and the one-byte
			// form is sent.
			if (_alarmMask != null && _customAlarmCurrent != null)
			{
				byte[] data = new byte[7];
				data[0] = (byte)_mode;
				// The mask is sent high byte first, so 0x0102 becomes bytes 0x01 and 0x02.
				data[1] = (byte)((ushort)_alarmMask.Value >> 8);
				data[2] = (byte)((ushort)_alarmMask.Value & 0xff);

				SetFloatValue((float)_customAlarmCurrent, data, 3);

				return data;
			}

			return new[] { (byte)_mode };
		}

		public override bool SetData(byte[] data)
		{
			if (data.Length < 1)
			{
				return false;
			}

			this.AnalogOutputMode = (AnalogOutputMode)data[0];

			// Replies of one to six bytes yield only the mode, and the nullable properties keep
			// their previous values, which are null on a new instance.
			if (data.Length > 6)
			{
				this.AlarmMask = (SSModFlags)((data[1] << 8) + data[2]);
				this.CustomAlarmCurrent = GetFloatValue(data, 3);
			}

			return true;
		}
	}
}
