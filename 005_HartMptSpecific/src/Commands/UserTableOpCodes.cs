/*
 * Row operation codes sent as byte 0 of commands 148 and 149.
 */
namespace Hart.MptSpecific.Commands
{
	public enum UserTableOpCodes : byte
	{
		Nop = 0,
		Read = 1,
		Delete = 2,
		Insert = 3,
		Replace = 4,
		Reset = 5,
		CvReset = 6
	}
}
