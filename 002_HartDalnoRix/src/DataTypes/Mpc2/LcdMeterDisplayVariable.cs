/*
 * Plain choices numbered 0 to 3, not flags, unlike the type of the same name that Command132
 * takes.
 */
namespace Hart.DalnoRix.DataTypes.Mpc2
{
	public enum LcdMeterDisplayVariable : byte
	{
		Current = 0,
		Pressure,
		PercentOfRange,
		UserRerange
	}
}
