/*
 * Models one frame: preamble count, delimiter, a 1- or 5-byte address, command, a response status
 * of 0 or 2 bytes and data, all checked in the constructor. Buffer serializes it as 0xFF
 * preambles, then the fields, then an XOR checksum. TryParse does the reverse: it finds the 0xFF
 * run, takes the address length and status presence from the delimiter, and rejects a frame whose
 * checksum differs. Both paths call CalcCrc over the same span, from the delimiter to the last
 * data byte.
 */
using System;

namespace Hart.Frames
{
	public class HartFrame
	{
		/// <summary>
		/// Bit 7 of a delimiter selects a 5-byte long address. 0x02 marks master-to-slave and 0x06
		/// slave-to-master, which TryParse uses to decide whether status bytes are present.
		/// </summary>
		public static readonly byte MasterToSlaveShortFrame = 0x02;
		public static readonly byte MasterToSlaveLongFrame = 0x82;
		public static readonly byte SlaveToMasterShortFrame = 0x06;
		public static readonly byte SlaveToMasterLongFrame = 0x86;
		public static readonly byte[] EmptyBuffer = new byte[0];

		public HartFrame(int preambles, byte delimiter, byte[] address, byte command, byte[] responseStatus, byte[] data)
		{
			// A frame carries 2 to 20 preamble bytes of 0xFF (a slave may answer with 2).
			if (preambles < 2 || preambles > 20)
				throw new ArgumentException("preambles");
			if (address == null || (address.Length != 1 && address.Length != 5))
				throw new ArgumentException("address");
			if (responseStatus == null || (responseStatus.Length != 0 && responseStatus.Length != 2))
				throw new ArgumentException("responseStatus");
			// The byte count field is a single byte, so status and data together hold at most 255
			// bytes, for example 2 status plus 253 data.
			if (data == null || data.Length + responseStatus.Length > 255)
				throw new ArgumentException("data");

			Preambles = preambles;
			Delimiter = delimiter;
			Address = address;
			Command = command;
			ResponseStatus = responseStatus;
			Data = data;
		}

		public static HartFrame Zero => new HartFrame(20, MasterToSlaveShortFrame, (byte[]) ShortAddress.Zero, 0, EmptyBuffer, EmptyBuffer);

		public int Preambles { get; }
		public byte Delimiter { get; }
		public byte[] Address { get; }
		public byte Command { get; }
		public byte BytesCount => (byte) (ResponseStatus.Length + Data.Length);
		public byte[] ResponseStatus { get; }
		public byte[] Data { get; }
		/// <summary>
		/// Preambles, delimiter, address, command, byte count, payload and checksum; Zero gives
		/// 20+1+1+1+1+0+1 = 25.
		/// </summary>
		public int Length => Preambles + 1 + Address.Length + 1 + 1 + BytesCount + 1;

		public byte[] Buffer
		{
			get
			{
				var buffer = new byte[Length];
				var addressIndex = 0;
				while (addressIndex < Preambles)
					buffer[addressIndex++] = 0xFF;

				buffer[addressIndex++] = Delimiter;
				Address.CopyTo(buffer, addressIndex);
				addressIndex += Address.Length;

				buffer[addressIndex++] = Command;
				buffer[addressIndex++] = BytesCount;
				ResponseStatus.CopyTo(buffer, addressIndex);
				addressIndex += ResponseStatus.Length;

				Data.CopyTo(buffer, addressIndex);
				addressIndex += Data.Length;

				// The span starts at the delimiter and ends just before this checksum slot, the
				// same span TryParse checks.
				buffer[addressIndex] = CalcCrc(buffer, Preambles, Length-1); // Address+ +BytesCount + ResponseStatus + data
				return buffer;
			}
		}

		/// <summary>
		/// XORs buffer[index] up to but excluding buffer[length], so length acts as an end index
		/// and an empty span yields 0. Example: 0x02 ^ 0x80 ^ 0x00 ^ 0x00 = 0x82.
		/// </summary>
		public static byte CalcCrc(byte[] buffer, int index, int length)
		{
			byte b = 0;
			for (var i = index; i < length; i++)
			{
				b = (byte) (b ^ buffer[i]);
			}
			return b;
		}

		public static bool TryParse(byte[] buffer, out HartFrame result)
		{
			return TryParse(buffer, buffer.Length, out result);
		}

		public static bool TryParse(byte[] buffer, int length, out HartFrame result)
		{
			// length lets a larger receive buffer be passed when only its first length bytes are
			// filled.
			if (buffer.Length < length)
				throw new ArgumentException("buffer.Length < length");
			result = null;
			var index = 0;
			var isStartFound = false;
			var preambleStart = 0;
			// Leading non-0xFF bytes are counted in preambleStart, then the 0xFF run is counted up
			// to the first byte after it, which leaves index on the delimiter. Example: 00 FF FF
			// FF 82 gives preambleStart 1, index 4 and preambles 3.
			foreach (var b in buffer)
			{
				if (b == 0xFF)
					isStartFound = true;
				else if (isStartFound)
					break;
				else
					preambleStart++;
				index++;
			}
			var preambles = index - preambleStart;
			if ((preambles < 2) || (preambles > 20) || (index >= length))
				return false;

			var delimiter = buffer[index++];
			if (delimiter != SlaveToMasterLongFrame && delimiter != SlaveToMasterShortFrame &&
			    delimiter != MasterToSlaveShortFrame && delimiter != MasterToSlaveLongFrame)
				return false;
			byte[] address;
			if (delimiter == SlaveToMasterLongFrame || delimiter == MasterToSlaveLongFrame)
			{
				LongAddress longAddress;
				if (!LongAddress.TryParse(buffer, out longAddress, index))
					return false;
				index += 5;
				address = longAddress;
			}
			else
			{
				ShortAddress shortAddress;
				if (!ShortAddress.TryParse(buffer, out shortAddress, index))
					return false;
				index++;
				address = shortAddress;
			}
			// command and byte count
			if (length < index + 2)
				return false;
			var command = buffer[index++];
			var bytesCount = buffer[index++];
			// Example: index 7 and bytesCount 4 give 12, so payload sits at 7 to 10 and the
			// checksum at 11.
			var dataEndIndex = index + bytesCount + 1; // +1 is CRC
			if (length < dataEndIndex)
				return false;

			// Only slave-to-master frames carry two status bytes, and these count toward
			// bytesCount, so a reply with fewer than 2 is rejected.
			var statusBytesCount = delimiter == MasterToSlaveShortFrame || delimiter == MasterToSlaveLongFrame
				? 0
				: 2;
			if (bytesCount < statusBytesCount)
				return false;
			var responseStatus = statusBytesCount == 2
				? new[]
				{
					buffer[index++],
					buffer[index++]
				}
				: new byte[0];

			var dataByteCount = bytesCount - statusBytesCount;
			var data = new byte[dataByteCount];
			Array.Copy(buffer, index, data, 0, dataByteCount);
			index += dataByteCount;
			//crc:
			if (CalcCrc(buffer, preambleStart + preambles, index) != buffer[index])
				return false;
			// The constructor's checks already hold here, because preambles were range-checked and
			// status plus data equals bytesCount, which fits in a byte.
			result = new HartFrame(preambles, delimiter, address, command, responseStatus, data);
			return true;
		}
	}
}
