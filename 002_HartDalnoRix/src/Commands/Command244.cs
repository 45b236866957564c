using Hart.Universal;
using System.Text;

namespace Hart.DalnoRix.Commands
{
	/// <summary>
	/// Encoder for the unit name and shift/amplitude pair, using the layout picked in Command245.
	/// </summary>
	public class Command244 : Command245
	{
		readonly string _userUnit;
		readonly float _shift;
		readonly float _ampl;

		public Command244(Device device, string userUnit, float shift, float ampl)
		: base(244, device, "Write user's unit name and rearrange coefficients")
		{
			// Sixteen spaces of padding make sure the 7 or 15 characters read below always exist;
			// longer names are cut off.
			_userUnit = userUnit + "                ";
			_shift = shift;
			_ampl = ampl;
		}

		protected Command244(byte cmdNo, Device device, string description, string userUnit, float shift, float ampl) : base(cmdNo, device, description)
		{
			_userUnit = userUnit + "                ";
			_shift = shift;
			_ampl = ampl;
		}

		public override byte[] GetData()
		{
			if (!Use15BytesData)
				return Get24BytesData();
			return Get15BytesData();
		}

		byte[] Get15BytesData()
		{
			var data = new byte[15];
			// Bytes 0-6 hold the name, 7-10 the shift and 11-14 the amplitude.
			new UTF8Encoding().GetBytes(_userUnit, 0, 7, data, 0);
			SetFloatValue(_shift, data, 7);
			SetFloatValue(_ampl, data, 11);
			return data;
		}

		byte[] Get24BytesData()
		{
			var data = new byte[24];
			// Bytes 0-14 hold the name, byte 15 stays zero, 16-19 the shift and 20-23 the
			// amplitude.
			new UTF8Encoding().GetBytes(_userUnit, 0, 15, data, 0);
			SetFloatValue(_shift, data, 16);
			SetFloatValue(_ampl, data, 20);
			return data;
		}
	}
}
