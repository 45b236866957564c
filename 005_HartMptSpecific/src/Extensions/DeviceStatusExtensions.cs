/*
 * Decodes the transmitter-specific status bytes of a Command48 reply. The first two bytes form a
 * big-endian 16-bit word. Bytes 6 through 16 each hold one Ds33Status value for a process value or
 * processing block. Every accessor indexes the array directly, so a shorter status array throws
 * IndexOutOfRangeException.
 */
using Hart.Universal.Commands;

namespace Hart.MptSpecific.Extensions
{
	public static class DeviceStatusExtensions
	{
		public static ushort SsMod(this Command48 cmd48)
		{
			// The high byte comes first, so bytes 0x12 and 0x34 give 0x1234. The result is a plain
			// ushort, while GetSsMod returns SSModFlags.
			return (ushort)(cmd48.TransmitterSpecificStatus[0] << 8
				| cmd48.TransmitterSpecificStatus[1]);
		}

		public static Ds33Status PvStatus(this Command48 cmd48)
		{
			// Bytes 2 to 5 are decoded by StatusExtensions; the Ds33Status bytes start at index 6.
			return (Ds33Status)cmd48.TransmitterSpecificStatus[6];
		}

		public static Ds33Status Sv1Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[7];
		}

		public static Ds33Status Sv2Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[8];
		}

		public static Ds33Status IStatus(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[9];
		}

		public static Ds33Status CompBlockCh1Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[10];
		}

		public static Ds33Status CompBlockCh2Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[11];
		}

		public static Ds33Status InputBlockCh1Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[12];
		}

		public static Ds33Status InputBlockCh2Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[13];
		}

		public static Ds33Status InputBlockCJCStatus(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[14];
		}

		public static Ds33Status CJCBlockCh1Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[15];
		}

		public static Ds33Status CJCBlockCh2Status(this Command48 cmd48)
		{
			return (Ds33Status)cmd48.TransmitterSpecificStatus[16];
		}
	}
}
