/*
 * Builds the six data bytes for writing a device's LCD and local-key settings, and parses the six
 * bytes the device sends back. The values to send are fixed at construction in readonly fields,
 * and only GetData reads them. SetData fills the public properties from the reply, so after a
 * round trip the properties hold what the device reports, not what was sent.
 */
using Hart.DalnoRix.DataTypes;
using Hart.Universal;

namespace Hart.DalnoRix.Commands
{
	public class Command132 : HartCommand
	{
		readonly LcdLocalControl _localControl;
		readonly LcdMeterConfiguration _meterConfig;
		readonly LcdMeterDisplayMode _meterDispMode;
		readonly LcdMeterDisplayVariable _meterDispVar;
		readonly LcdMeterDisplayDecimalPoint _meterDispDecPoint;
		readonly byte _meterDispEBiasCnt;

		/// <summary>
		/// The other four settings are filled with Enabled, IntegralLCD, LeftRotation and a bias
		/// count of 10, which are the same start values DeviceStub uses.
		/// </summary>
		public Command132(Device device,
			LcdMeterDisplayVariable meterDispVar, LcdMeterDisplayDecimalPoint meterDispDecPoint)
		: this(device, LcdLocalControl.Enabled, LcdMeterConfiguration.IntegralLCD, LcdMeterDisplayMode.LeftRotation, meterDispVar, meterDispDecPoint, 10)
		{ }

		public Command132(Device device,
			LcdLocalControl localControl, LcdMeterConfiguration meterConfig, LcdMeterDisplayMode meterDispMode,
			LcdMeterDisplayVariable meterDispVar, LcdMeterDisplayDecimalPoint meterDispDecPoint, byte meterDispEBiasCnt)
		: base(132, device, "Write LCD and keys configuration")
		{
			_localControl = localControl;
			_meterConfig = meterConfig;
			_meterDispMode = meterDispMode;
			_meterDispVar = meterDispVar;
			_meterDispDecPoint = meterDispDecPoint;
			_meterDispEBiasCnt = meterDispEBiasCnt;
		}

		public LcdLocalControl LocalControl { get; private set; }
		public LcdMeterConfiguration MeterConfig { get; private set; }
		public LcdMeterDisplayMode MeterDispMode { get; private set; }
		public LcdMeterDisplayVariable MeterDispVar { get; private set; }
		public LcdMeterDisplayDecimalPoint MeterDispDecPoint { get; private set; }
		public byte MeterDispEBiasCnt { get; private set; }

		public override byte[] GetData()
		{
			// The byte order is local control, meter configuration, display mode, bias count,
			// display variable, decimal point; the bias count goes fourth even though it is the
			// constructor's last argument.
			return new byte[]
			{
				(byte)_localControl,
				(byte)_meterConfig,
				(byte)_meterDispMode,
				_meterDispEBiasCnt,
				(byte)_meterDispVar,
				(byte)_meterDispDecPoint
			};
		}

		public override bool SetData(byte[] data)
		{
			// A reply under six bytes returns false and leaves every property as it was; bytes
			// after the sixth are ignored.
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
