/*
 * Bit flags sent as byte 2 of Command132's data; they combine, so Reverse with TestLCD is 0x05.
 */
using System;

namespace Hart.DalnoRix.DataTypes
{
	[Flags]
	public enum LcdMeterDisplayMode : byte
	{
		Reverse = 0x01,
		LeftRotation = 0x02,
		TestLCD = 0x04,
		LCDBiasRatio = 0x08
	}
}
