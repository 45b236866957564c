/*
 * Holds the common shape of a command: its number, target device, and request and response
 * payloads. Subclasses override GetData and SetData to build or parse the payload. They override
 * GetCommandSpecificStatusDescription to name their own response codes, which GetCommandStatus
 * feeds into CommandStatus.Create. The static helpers convert numbers to and from the wire's
 * most-significant-first byte order. They also convert between IEEE 754 floats and a four-byte
 * float layout with the exponent in the first byte.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Hart.Universal.Statuses;

namespace Hart.Universal
{
	public abstract class HartCommand
	{
		protected HartCommand(byte cmdNo, Device device, string description)
		{
			CmdNo = cmdNo;
			Device = device;
			Description = description;
		}


		public Device Device { get; }

		public virtual byte CmdNo { get; }

		public virtual string Description { get; }


		public virtual byte[] GetData()
		{
			return new byte[0];
		}

		public virtual bool SetData(byte[] data)
		{
			return true;
		}


		/// <summary>
		/// An empty description from the override makes Create fall back to the generic text for
		/// the code.
		/// </summary>
		public CommandTransaction.ICommandStatus GetCommandStatus(byte status)
		{
			var description = GetCommandSpecificStatusDescription(status);
			var statusObj = CommandStatus.Create(status, description);
			return statusObj;
		}

		protected virtual string GetCommandSpecificStatusDescription(byte status)
		{
			return String.Empty;
		}


		/// <summary>
		/// Reads four bytes most significant first, so 3F 80 00 00 gives 1.0 whatever the host's
		/// byte order.
		/// </summary>
		public static float GetFloatValue(byte[] buffer, int index)
		{
			var b = new byte[4];
			Array.Copy(buffer, index, b, 0, 4);

			if(BitConverter.IsLittleEndian) Array.Reverse(b);

			var f = BitConverter.ToSingle(b, 0);

			return f;
		}

		public static void SetFloatValue(float value, byte[] buffer, int index)
		{
			var b = BitConverter.GetBytes(value);

			if(BitConverter.IsLittleEndian) Array.Reverse(b);
			Array.Copy(b, 0, buffer, index, 4);
		}

		public static int GetInt32Value(byte[] buffer, int index)
		{
			var b = new byte[4];
			Array.Copy(buffer, index, b, 0, 4);

			if(BitConverter.IsLittleEndian) Array.Reverse(b);

			return BitConverter.ToInt32(b, 0);
		}

		public static uint GetUInt32Value(byte[] buffer, int index)
		{
			var b = new byte[4];
			Array.Copy(buffer, index, b, 0, 4);

			if(BitConverter.IsLittleEndian) Array.Reverse(b);

			return BitConverter.ToUInt32(b, 0);
		}

		/// <summary>
		/// Writes the low three bytes most significant first and drops the top byte, so 0x01020304
		/// writes 02 03 04.
		/// </summary>
		public static void Set24BitUInt(uint value, byte[] buffer, int index)
		{
			var b = BitConverter.GetBytes(value);

			if(BitConverter.IsLittleEndian) Array.Reverse(b);
			Array.Copy(b, 1, buffer, index, 3);
		}

		/// <summary>
		/// The three bytes fill the low end of a zero-topped word, so the result never exceeds
		/// 0xFFFFFF.
		/// </summary>
		public static uint Get24BitUInt(byte[] buffer, int index)
		{
			var b = new byte[4];
			Array.Copy(buffer, index, b, 1, 3);

			if(BitConverter.IsLittleEndian) Array.Reverse(b);

			return BitConverter.ToUInt32(b, 0);
		}

		public static void SetUInt16Value(ushort value, byte[] buffer, int index)
		{
			var b = BitConverter.GetBytes(value);

			buffer[index++] = b[1];
			buffer[index] = b[0];
		}

		/// <summary>
		/// The array is built as {buffer[index + 1], buffer[index]}, so on a little-endian host
		/// buffer[index] is the high byte.
		/// </summary>
		public static ushort GetUInt16Value(byte[] buffer, int index)
		{
			var b = new byte[] {0, buffer[index++]};
			b[0] = buffer[index];

			return BitConverter.ToUInt16(b, 0);
		}

		public static void SetUInt32Value(uint value, byte[] buffer, int index)
		{
			var b = BitConverter.GetBytes(value);

			buffer[index++] = b[3];
			buffer[index++] = b[2];
			buffer[index++] = b[1];
			buffer[index] = b[0];
		}

		/// <summary>
		/// The exponent byte is lowered by one unless zero. Its lowest bit moves to bit 7 of the
		/// second byte, and the sign from that bit moves to the top. Example on a little-endian
		/// host: {00, 80, 00, 00} swaps to 80 00 00 00, becomes 3F 80 00 00, and gives 1.0.
		/// </summary>
		public static float MSP430_2_IEE754(byte[] msp430, int index)
		{
			var b = BigEndian(msp430, index);

			//offset exponent
			if(b[0] != 0) b[0]--;


			var sign = (b[1] & 0x80) == 0x80;
			var overflow = (b[0] & 1) == 1;

			b[0] >>= 1;

			//move overflow to MSB
			if(overflow) b[1] |= 0x80;
			else b[1] &= 0x7F;

			//move sign to MSB
			if(sign) b[0] |= 0x80;
			else b[0] &= 0x7F;

			return BitConverter.ToSingle(new[] {b[3], b[2], b[1], b[0]}, 0);
		}

		/// <summary>
		/// This is the inverse of MSP430_2_IEE754. For 1.0, 3F 80 00 00 becomes 80 00 00 00, and
		/// BigEndian swaps the pairs to {00, 80, 00, 00}.
		/// </summary>
		public static byte[] IEE754_2_MSP430(float value)
		{
			var single = BitConverter.GetBytes(value);
			var ieee = new[] {single[3], single[2], single[1], single[0]};

			var sign = (ieee[0] & 0x80) == 0x80;
			var overflow = (ieee[1] & 0x80) == 0x80;

			//MSB to LSB
			ieee[0] <<= 1;

			//add overflow (borrow from exp.) at LSB
			if(overflow) ieee[0] |= 1;
			else ieee[0] &= 0xFE;

			//move sign to LSB pos 7
			if(sign) ieee[1] |= 0x80;
			else ieee[1] &= 0x7F;

			//offoset exponent
			if(ieee[0] != 0) ieee[0]++;

			return BigEndian(ieee);
		}


		/// <summary>
		/// Throws unless four bytes remain from index. On a little-endian host it swaps the bytes
		/// within each pair, so {a, b, c, d} gives {b, a, d, c}.
		/// </summary>
		public static byte[] BigEndian(byte[] dword, int index = 0)
		{
			if(dword.Length - index < 4)
				throw new ArgumentException();

			var resutl = new byte[4];

			if(BitConverter.IsLittleEndian)
			{
				resutl[0] = dword[index + 1];
				resutl[1] = dword[index];
				resutl[2] = dword[index + 3];
				resutl[3] = dword[index + 2];
			}
			else
			{
				Array.Copy(dword, index, resutl, 0, 4);
			}

			return resutl;
		}

		/// <summary>
		/// On a big-endian host the same array instance is returned, not a copy, so callers must
		/// not modify the result and expect the input unchanged.
		/// </summary>
		public static byte[] Reverse(byte[] buf)
		{
			//no reverse needed for big.ednian
			if(!BitConverter.IsLittleEndian) return buf;

			var reverse = new byte[buf.Length];

			for(int i = 0, j = buf.Length - 1; i < buf.Length; i++, j--) reverse[j] = buf[i];

			return reverse;
		}
	}
}
