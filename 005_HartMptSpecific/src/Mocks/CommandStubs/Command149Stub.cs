/*
 * Simulates command 149 on the input table. An Insert write stores the point at record number
 * minus one. A read returns the point held in the slot that the last write addressed.
 */
using Hart.MptSpecific.Commands;
using Hart.Universal;

namespace Hart.MptSpecific.Mocks.CommandStubs
{
	internal class Command149Stub : HartCommand
	{
		private readonly DeviceStub _device;
		private byte _index;
		private UserTableOpCodes _subCmd;

		public Command149Stub(DeviceStub device)
			: base(149, device.Device, string.Empty)
		{
			_device = device;
		}

		public override bool SetData(byte[] data)
		{
			_subCmd = (UserTableOpCodes)data[0];
			// Record numbers are one-based on the wire, so record 1 maps to InTable[0].
			_index = (byte)(data[1] - 1);

			// The request carries op code, record number and the point: 10 bytes.
			if (data.Length >= 10)
			{
				// Other sub-commands are accepted but leave the table unchanged.
				if (_subCmd == UserTableOpCodes.Insert)
				{
					_device.InTable[_index] = new Point(GetFloatValue(data, 2), GetFloatValue(data, 6));
				}

				return true;
			}

			return false;
		}

		public override byte[] GetData()
		{
			// The sub-command and index come from the latest SetData call, so before any write the
			// read uses slot 0.
			Command149 c = new Command149(
				Device,
				_subCmd,
				_index,
				_device.InTable[_index].X,
				_device.InTable[_index].Y);

			byte[] d = new byte[15];
			c.GetData().CopyTo(d, 0);

			UserTableInfo info = _device.InTableInfo;

			d[10] = (byte)info.Status;
			d[11] = info.NoOfRecords;
			d[12] = info.Max;
			d[13] = info.Min;
			d[14] = (byte)_device.InTableStatus;

			return d;
		}
	}
}
