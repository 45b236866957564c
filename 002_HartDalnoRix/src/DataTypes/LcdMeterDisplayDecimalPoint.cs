/*
 * The display's decimal point position, sent as byte 5; each Description gives its text. Numbering
 * starts at 1, so a zero byte has no named member.
 */
using System.ComponentModel;

namespace Hart.DalnoRix.DataTypes
{
	public enum LcdMeterDisplayDecimalPoint : byte
	{
		[Description(".XXXXX")]
		_XXXXX = 1,
		[Description("X.XXXX")]
		X_XXXX,
		[Description("XX.XXX")]
		XX_XXX,
		[Description("XXX.XX")]
		XXX_XX,
		[Description("XXXX.X")]
		XXXX_X,
		[Description("XXXXX.")]
		XXXXX_
	}
}
