/*
 * The local control setting, sent as byte 0 of Command132's data: Enabled is 0, Disabled is 1.
 */
namespace Hart.DalnoRix.DataTypes
{
	public enum LcdLocalControl : byte
	{
		Enabled = 0,
		Disabled
	}
}
