using System;
using System.Linq;
using Hart.Universal.Extensions;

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
			// No format gives the list of conditions, as "L" does.
			switch((format ?? "L").ToUpper())
			{
				case "D":
				case "X":
					return ((byte)Value).ToString(format, formatProvider);

				case "L":
					return ToString();

				default:
					return Value.ToString(format);
			}
		}

		/// <summary>
		/// The conditions that are set, one a line; empty when none is.
		/// </summary>
		public override string ToString()
		{
			return String.Join(Environment.NewLine, System.Enum.GetValues(typeof(FieldDeviceStatusFlags))
				.Cast<FieldDeviceStatusFlags>()
				.Where(IsSet)
				.Select(flag => flag.GetDescription(Resource.ResourceManager)));
		}


		private bool IsSet(FieldDeviceStatusFlags mask)
		{
			return (Value & mask) == mask;
		}
	}
}
