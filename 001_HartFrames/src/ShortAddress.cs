using System;

namespace Hart.Frames
{
	/// <summary>
	/// One byte: polling address in the low 6 bits, master flag in bit 7.
	/// </summary>
	public class ShortAddress : IEquatable<ShortAddress>
	{
		private readonly byte _address;

		public ShortAddress(byte pollingAddress, bool primaryMaster = true)
		{
			var high = primaryMaster ? 0x80 : 0x00;
			// Polling addresses 0 to 63 survive. Bit 6 (burst mode) is always cleared.
			_address = (byte) ((pollingAddress & 0x3F) | high);
		}

		public static ShortAddress Zero => new ShortAddress(0, true);

		public byte this[int index]
		{
			get
			{
				if (index != 0)
					throw new ArgumentException("index");
				return _address;
			}
		}

		public static bool TryParse(byte[] buffer, out ShortAddress result, int index = 0)
		{
			if (buffer == null || buffer.Length < index + 1)
			{
				result = null;
				return false;
			}
			// The master flag is read from bit 7 of the wire byte, and the constructor keeps only
			// its polling address bits.
			var pm = (buffer[index] & 0x80) == 0x80;
			result = new ShortAddress(buffer[index], pm);
			return true;
		}

		public static implicit operator byte[] (ShortAddress address)
		{
			return address.ToBytes();
		}

		public byte[] ToBytes()
		{
			return new[] {_address};
		}

		public bool Equals(ShortAddress other)
		{
			if (other == null)
				return false;
			// Only the polling address is compared; the master bit is ignored.
			var i1 = _address & 0x3F;
			var i2 = other._address & 0x3F;
			return i1.Equals(i2);
		}
	}
}
