/*
 * Writes a 4-byte customer security code followed by a write-protect code, and from the reply
 * reads back only the protect code in byte 4.
 */
using Hart.DalnoRix.DataTypes;
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.DalnoRix.Commands
{
	public class Command247 : HartCommand
	{
		readonly CustomerSecurityCode _securityCode;
		readonly WriteProtectCodes _protectCode;

		public Command247(Device device, CustomerSecurityCode securityCode, WriteProtectCodes protectCode)
		: base(247, device, "Set write protect code")
		{
			_securityCode = securityCode;
			_protectCode = protectCode;
		}

		public WriteProtectCodes WriteProtectCode { get; private set; }

		public override byte[] GetData()
		{
			var data = new byte[5];
			// The code fills bytes 0 to 3 in the order CustomerSecurityCode stored it.
			_securityCode.Code.CopyTo(data, 0);
			data[4] = (byte)_protectCode;
			return data;
		}

		public override bool SetData(byte[] data)
		{
			// A reply under five bytes returns false and leaves WriteProtectCode unchanged.
			if (data.Length >= 5)
			{
				WriteProtectCode = (WriteProtectCodes)data[4];
				return true;
			}
			return false;
		}
	}
}
