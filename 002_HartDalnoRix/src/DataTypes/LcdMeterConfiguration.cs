/*
 * The meter kind, sent as byte 1 of Command132's data, numbered 0 to 4 in the declared order.
 */
namespace Hart.DalnoRix.DataTypes
{
	public enum LcdMeterConfiguration : byte
	{
		NotInstalled = 0,
		IntegralLCD,
		DigitalLED,
		Analog4_20,
		AnalogLED4_20
	}
}
