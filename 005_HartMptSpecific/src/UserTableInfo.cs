/*
 * Reads four consecutive reply bytes, starting at the given index, as a user table's status flags,
 * record count, max and min.
 */
namespace Hart.MptSpecific
{
	public struct UserTableInfo
	{
		public UserTableInfo(byte[] buffer, int index)
		{
			Status = (UserTableInfoStatusFlags)buffer[index++];
			NoOfRecords = buffer[index++];
			Max = buffer[index++];
			Min = buffer[index];
		}

		public UserTableInfoStatusFlags Status { get; }
		public byte NoOfRecords { get; }
		public byte Max { get; }
		public byte Min { get; }
	}
}
