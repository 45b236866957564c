// Stands in for Java.Util.UUID: a 128-bit identifier, as an RFCOMM service record names a service.
using System;

namespace Java.Util
{
	public sealed class UUID
	{
		private readonly Guid _value;

		private UUID(Guid value)
		{
			_value = value;
		}

		public static UUID FromString(string name)
		{
			return new UUID(Guid.Parse(name));
		}

		public override bool Equals(object obj)
		{
			return obj is UUID other && other._value == _value;
		}

		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			return _value.ToString();
		}
	}
}
