/*
 * Parses the 23-byte reply to the read command for the external CJC, bias and compensation-wire
 * settings. The layout is a unit byte with one float, then a unit byte with two floats, then a
 * unit byte with two more floats. Units sit at offsets 0, 5 and 14, and the four-byte floats at
 * offsets 1, 6, 10, 15 and 19. A shorter reply is rejected and leaves the properties unchanged.
 */
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MptSpecific.Commands
{
	public class Command143 : HartCommand
	{
		/*
		 (Byte)	Unit Code In
		 (Float)	CJ Value
		 (Byte)	Unit Code In
		 (Float)	Bias 0
		 (Float)	Bias 1
		 (Byte)	Unit Code in
		 (Float)	Comp Wire 0
		 (Float)	Comp Wire 1
		*/

		public Command143(Device device)
			: base(143, device, "Read external CJC value, bias, comp-wire")
		{
		}

		public UnitCodes ExternalCjcUnit { get; private set; }

		public float ExternalCjcValue { get; private set; }

		public UnitCodes BiasUnit { get; private set; }

		/// <summary>
		/// Only the reply sets this unit; the matching write command always sends a fixed byte in
		/// this position.
		/// </summary>
		public UnitCodes WireResCompUnit { get; private set; }

		public float WireResComp0 { get; private set; }
		public float WireResComp1 { get; private set; }
		public float BiasChan0 { get; private set; }
		public float BiasChan1 { get; private set; }

		public override bool SetData(byte[] data)
		{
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
	}
}
