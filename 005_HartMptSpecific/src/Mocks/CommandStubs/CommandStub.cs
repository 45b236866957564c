/*
 * Generic stub that keeps a copy of the last written payload and returns it on read; before any
 * write, the read returns null.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Mocks.CommandStubs
{
	internal class CommandStub : HartCommand
	{
		private byte[] _buffer;

		public CommandStub(DeviceStub device, byte cmdNo)
			: base(cmdNo, device.Device, string.Empty)
		{
		}

		public override bool SetData(byte[] data)
		{
			_buffer = new byte[data.Length];
			data.CopyTo(_buffer, 0);

			return true;
		}

		public override byte[] GetData() => _buffer;
	}
}
