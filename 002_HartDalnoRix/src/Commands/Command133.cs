/*
 * Parses the device's reply to the LCD and keys read into six properties, in the byte order
 * Command132 writes: local control, configuration, display mode, bias count, display variable,
 * decimal point.
 */
using Hart.DalnoRix.DataTypes;
using Hart.Universal;

namespace Hart.DalnoRix.Commands
{
	public class Command133 : HartCommand
	{
		public Command133(Device device)
		: base(133, device, "Read LCD and keys configuration")
		{
		}

		public LcdLocalControl LocalControl { get; private set; }
		public LcdMeterConfiguration MeterConfig { get; private set; }
		public LcdMeterDisplayMode MeterDispMode { get; private set; }
		public LcdMeterDisplayVariable MeterDispVar { get; private set; }
		public LcdMeterDisplayDecimalPoint MeterDispDecPoint { get; private set; }
		public byte MeterDispEBiasCnt { get; private set; }

		public override bool SetData(byte[] data)
		{
			// A short reply returns false and the properties keep their defaults or earlier
			// values; the enum casts accept any byte, even one with no named member.
			if (data.Length < 6)
				return false;
			LocalControl = (LcdLocalControl)data[0];
			MeterConfig = (LcdMeterConfiguration)data[1];
			MeterDispMode = (LcdMeterDisplayMode)data[2];
			MeterDispEBiasCnt = data[3];
			MeterDispVar = (LcdMeterDisplayVariable)data[4];
			MeterDispDecPoint = (LcdMeterDisplayDecimalPoint)data[5];
			return true;
		}
	}
}
