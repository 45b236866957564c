using System;

namespace Hart.Universal.Statuses
{
	public class FieldDeviceStatus : IFormattable
	{
		public FieldDeviceStatus(byte value)
		{
			Value = (FieldDeviceStatusFlags)value;
		}


		public static FieldDeviceStatus Zero => new FieldDeviceStatus(0);

		public FieldDeviceStatusFlags Value { get; }

		public string ToString(string format, IFormatProvider formatProvider)
		{
			switch(format.ToUpper())
			{
				case "D":
				case "X":
					return ((byte)Value).ToString(format);

				case "L":
					return ToString();

				default:
					return String.Format(formatProvider, "{0:" + format + "}", this);
			}
		}


		private bool IsSet(FieldDeviceStatusFlags mask)
		{
			return (Value & mask) == mask;
		}
	}
}
