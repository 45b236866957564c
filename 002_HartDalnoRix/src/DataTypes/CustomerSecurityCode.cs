/*
 * Holds a 4-byte security code, built from hex text or copied from a buffer, and prints it back as
 * dash-separated hex.
 */
using System;
using System.Globalization;

namespace Hart.DalnoRix.DataTypes
{
	public class CustomerSecurityCode
	{
		public byte[] Code { get; } = new byte[4];

		public CustomerSecurityCode(string text)
		{
			// On a little-endian host "01-02-03-04" parses to bytes 04 03 02 01, which are
			// reversed to 01 02 03 04, so ToString gives the text back.
			var bytes = System.BitConverter.GetBytes(uint.Parse(text.Replace("-", string.Empty), NumberStyles.HexNumber));
			Code[0] = bytes[3];
			Code[1] = bytes[2];
			Code[2] = bytes[1];
			Code[3] = bytes[0];
		}
		public CustomerSecurityCode(byte[] buffer, int index)
		{
			if ((buffer.Length - index) < 4)
				throw new ArgumentException("To few bytes");
			Array.Copy(buffer, index, Code, 0, 4);
		}

		public override string ToString()
		{
			return BitConverter.ToString(Code);
		}
	}
}
