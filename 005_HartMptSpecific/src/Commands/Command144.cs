/*
 * Encodes and decodes the 23-byte write command for the external CJC value, bias and
 * compensation-wire resistance. The constructor fields feed GetData, while SetData fills separate
 * public properties from a payload, so the two sides never share state. The stub commands
 * construct one instance to parse and another to encode. The byte layout matches Command143's
 * reply, which lets the read stub reuse this encoder.
 */
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MptSpecific.Commands
{
	public class Command144 : HartCommand
	{
		/// <summary>
		/// Request values that only GetData reads; SetData never changes them.
		/// </summary>
		private readonly UnitCodes _externalCjcUnit;
		private readonly float _externalCjcValue;
		private readonly UnitCodes _biasUnit;
		private readonly float _bias0;
		private readonly float _bias1;
		private readonly float _wire0;
		private readonly float _wire1;

		public Command144(
			Device device,
			UnitCodes externalCjcUnit,
			float externalCjcValue,
			UnitCodes biasUnit,
			float bias0,
			float bias1,
			float wire0,
			float wire1)
			: base(144, device, "Write external CJC value, bias, comp-wire")
		{
			_externalCjcUnit = externalCjcUnit;
			_externalCjcValue = externalCjcValue;
			_biasUnit = biasUnit;
			_bias0 = bias0;
			_bias1 = bias1;
			_wire0 = wire0;
			_wire1 = wire1;
		}

		public UnitCodes ExternalCjcUnit { get; private set; }

		public float ExternalCjcValue { get; private set; }

		public UnitCodes BiasUnit { get; private set; }

		public UnitCodes WireResCompUnit { get; private set; }

		public float WireResComp0 { get; private set; }
		public float WireResComp1 { get; private set; }

		public float BiasChan0 { get; private set; }
		public float BiasChan1 { get; private set; }

		public override byte[] GetData()
		{
			byte[] returnData = new byte[23];

			returnData[0] = (byte)_externalCjcUnit;
			SetFloatValue(_externalCjcValue, returnData, 1);

			returnData[5] = (byte)_biasUnit;
			SetFloatValue(_bias0, returnData, 6);
			SetFloatValue(_bias1, returnData, 10);

			// The wire compensation unit is always the constant 37; no constructor parameter sets
			// it.
			returnData[14] = 37;
			SetFloatValue(_wire0, returnData, 15);
			SetFloatValue(_wire1, returnData, 19);

			return returnData;
		}

		public override bool SetData(byte[] data)
		{
			// A shorter payload returns false and leaves the properties as they were.
			if (data.Length < 23)
			{
				return false;
			}

			this.ExternalCjcUnit = (UnitCodes)data[0];
			this.ExternalCjcValue = GetFloatValue(data, 1);
			this.BiasUnit = (UnitCodes)data[5];
			this.BiasChan0 = GetFloatValue(data, 6);
			this.BiasChan1 = GetFloatValue(data, 10);
			this.WireResCompUnit = (UnitCodes)data[14];
			this.WireResComp0 = GetFloatValue(data, 15);
			this.WireResComp1 = GetFloatValue(data, 19);

			return true;
		}

		protected override string GetCommandSpecificStatusDescription(byte status)
		{
			// Codes 0x09 to 0x0b name the unit field that was rejected; any other code falls back
			// to the base description.
			switch (status)
			{
				case 0x09:
					return @"Invalid ""External CJC unit""";

				case 0x0a:
					return @"Invalid ""Bias unit""";

				case 0x0b:
					return @"Invalid ""Compensation wire unit""";

				default:
					return base.GetCommandSpecificStatusDescription(status);
			}
		}
	}
}
