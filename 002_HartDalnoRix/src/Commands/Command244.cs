/*
 * Encodes a user unit name and two float coefficients for writing, in the layout that Command245's
 * Use15BytesData picks. The short layout uses a 7-byte name with floats at 7 and 11; the long one
 * uses a 15-byte name with floats at 16 and 20. By deriving from Command245 the same object can
 * also decode the reply, and the protected constructor gives Command242 this encoding.
 */
using Hart.Universal;
using System.Text;

namespace Hart.DalnoRix.Commands
{
	public class Command244 : Command245
	{
		readonly string _userUnit;
		readonly float _shift;
		readonly float _ampl;

		public Command244(Device device, string userUnit, float shift, float ampl)
		: base(244, device, "Write user's unit name and rearrange coefficients")
		{
			// The sixteen appended spaces let SetUnitName take the first 7 or 15 characters
			// without running past the end; a null unit becomes all spaces.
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
			SetUnitName(_userUnit, data, 7);
			SetFloatValue(_shift, data, 7);
			SetFloatValue(_ampl, data, 11);
			return data;
		}

		byte[] Get24BytesData()
		{
			var data = new byte[24];
			// Byte 15 is never written and stays zero, between the name and the first float.
			SetUnitName(_userUnit, data, 15);
			SetFloatValue(_shift, data, 16);
			SetFloatValue(_ampl, data, 20);
			return data;
		}

		/// <summary>
		/// Trailing characters are dropped until the UTF-8 name fits the field; the rest is padded
		/// with spaces, as Command240 does with the long tag.
		/// </summary>
		static void SetUnitName(string name, byte[] data, int length)
		{
			var enc = new UTF8Encoding();
			// Example for the 7-byte field: "мм" plus spaces is cut to 7 characters, which is 9
			// UTF-8 bytes, so the loop drops two trailing spaces to reach 7 bytes.
			name = name.Substring(0, length);
			while (enc.GetByteCount(name) > length)
				name = name.Substring(0, name.Length - 1);
			int bytes = enc.GetBytes(name, 0, name.Length, data, 0);
			for (int i = bytes; i < length; i++)
				data[i] = (byte)' ';
		}
	}
}
