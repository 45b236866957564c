/*
 * Holds a 5-byte address: byte 0 has a 6-bit manufacturer id and the master flag in bit 7, byte 1
 * the device type, and bytes 2 to 4 a 24-bit device id, most significant first. Arrays are copied
 * on the way in and out, and Equals ignores the top two bits of byte 0.
 */
using System;

namespace Hart.Frames
{
	public class LongAddress : IEquatable<LongAddress>
	{
		private readonly byte[] _address;

		public LongAddress(byte manufactureId, byte deviceTypeCode, uint deviceId, bool primaryMaster = true)
		{
			_address = new byte[5];

			_address[0] = (byte) ((manufactureId & 0x3F) | (primaryMaster ? 0x80 : 0x00));
			_address[1] = deviceTypeCode;
			// On a little-endian host serial[0] is the lowest byte, so the id is stored high byte
			// first and its top byte is dropped; 0x00123456 becomes 12 34 56.
			var serial = BitConverter.GetBytes(deviceId);
			_address[2] = serial[2];
			_address[3] = serial[1];
			_address[4] = serial[0];
		}

		public LongAddress(byte[] buffer)
		{
			if (buffer == null || buffer.Length != 5)
				throw new ArgumentException("buffer");
			_address = new[] {buffer[0], buffer[1], buffer[2], buffer[3], buffer[4]};
		}

		public static LongAddress Zero => new LongAddress(0, 0, 0, true);

		public byte ManufactureId => (byte) (_address[0] & 0x3F);

		public byte DeviceTypeCode => _address[1];

		/// <summary>
		/// Rebuilds bytes 2 to 4 under a zero top byte, so on a little-endian host the value never
		/// exceeds 0xFFFFFF.
		/// </summary>
		public uint DeviceId => BitConverter.ToUInt32(new[] {_address[4], _address[3], _address[2], (byte) 0x0}, 0);

		public byte this[int index]
		{
			get
			{
				if (index < 0 || index > 4)
					throw new ArgumentException("index");
				return _address[index];
			}
		}

		public static bool TryParse(byte[] buffer, out LongAddress result, int index = 0)
		{
			if (buffer == null || buffer.Length < index + 5)
			{
				result = null;
				return false;
			}
			// index is a local copy, so the caller's position is not advanced, and
			// HartFrame.TryParse adds 5 itself.
			var longBuffer = new[] {buffer[index++], buffer[index++], buffer[index++], buffer[index++], buffer[index]};
			result = new LongAddress(longBuffer);
			return true;
		}

		public static implicit operator byte[] (LongAddress address)
		{
			return address.ToBytes();
		}

		public byte[] ToBytes()
		{
			return new[] {_address[0], _address[1], _address[2], _address[3], _address[4]};
		}

		public bool Equals(LongAddress other)
		{
			if (other == null)
				return false;
			var i1 = _address[0] & 0x3F;
			var i2 = other._address[0] & 0x3F;
			return i1.Equals(i2) &&
					_address[1].Equals(other._address[1]) &&
					_address[2].Equals(other._address[2]) &&
					_address[3].Equals(other._address[3]) &&
					_address[4].Equals(other._address[4]);
		}
	}
}
