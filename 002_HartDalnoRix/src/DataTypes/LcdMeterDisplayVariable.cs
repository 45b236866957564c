/*
 * Bit flags for byte 4 of Command132's data; PercentOfRange with DisplayUnit gives 9.
 */
using System;

namespace Hart.DalnoRix.DataTypes
{
	[Flags]
	public enum LcdMeterDisplayVariable : byte 
	{
		Default = 0,
		PercentOfRange = 1,
		HeadOrElectronicTemp = 2,
		UserRerange = 4,
		DisplayUnit = 8
	}
}
