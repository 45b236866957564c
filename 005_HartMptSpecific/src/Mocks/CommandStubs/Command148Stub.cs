/*
 * Simulates command 148 on the output table. An Insert write stores the point at record number
 * minus one. A read returns the point held in the slot that the last write addressed.
 */
using Hart.MptSpecific.Commands;
using Hart.Universal;

namespace Hart.MptSpecific.Mocks.CommandStubs
{
	internal class Command148Stub : HartCommand
	{
		private readonly DeviceStub _device;
		private byte _index;
		private UserTableOpCodes _subCmd;

		public Command148Stub(DeviceStub device)
			: base(148, device.Device, string.Empty)
		{
			_device = device;
		}

		public override bool SetData(byte[] data)
		{
			_subCmd = (UserTableOpCodes)data[0];
			// Record numbers are one-based on the wire, so record 5 maps to OutTable[4].
			_index = (byte)(data[1] - 1);

			// The request carries op code, record number and the point: 10 bytes.
			if (data.Length >= 10)
			{
				// Other sub-commands are accepted but leave the table unchanged.
				if (_subCmd == UserTableOpCodes.Insert)
				{
					_device.OutTable[_index] = new Point(GetFloatValue(data, 2), GetFloatValue(data, 6));
				}

				return true;
			}

			return false;
		}

		public override byte[] GetData()
		{
			// The sub-command and index come from the latest SetData call, so before any write the
			// read uses slot 0.
			Command148 c = new Command148(
				Device,
				_subCmd,
				_index,
				_device.OutTable[_index].X,
				_device.OutTable[_index].Y);

			byte[] d = new byte[15];

			c.GetData().CopyTo(d, 0);

			UserTableInfo info = _device.OutTableInfo;
			d[10] = (byte)info.Status;
			d[11] = info.NoOfRecords;
			d[12] = info.Max;
			d[13] = info.Min;
			d[14] = (byte)_device.OutTableStatus;

			return d;
		}
	}
}
