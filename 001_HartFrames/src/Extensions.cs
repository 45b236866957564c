/*
 * Return copies of a short address, long address or frame with bit 7 of the first address byte
 * cleared, the secondary-master flag; the inputs stay unchanged.
 */
namespace Hart.Frames
{
	public static class Extensions
	{
		public static ShortAddress AsSecondaryMaster(this ShortAddress address)
		{
			return new ShortAddress(address[0], false);
		}

		public static LongAddress AsSecondaryMaster(this LongAddress address)
		{
			var bytes = (byte[]) address;
			bytes[0] = (byte) (bytes[0] & 0x7F);
			return new LongAddress(bytes);
		}

		public static HartFrame AsSecondaryMaster(this HartFrame frame)
		{
			// Clone keeps the source frame's address array intact.
			var address = (byte[]) frame.Address.Clone();
			address[0] = (byte) (address[0] & 0x7F);
			return new HartFrame(frame.Preambles, frame.Delimiter, address, frame.Command, frame.ResponseStatus, frame.Data);
		}
	}
}
