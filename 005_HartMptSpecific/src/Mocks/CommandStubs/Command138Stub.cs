/*
 * Answers command 138 by storing the first payload byte and echoing it back on read; an empty
 * payload is rejected with false.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Mocks.CommandStubs
{
	internal class Command138Stub : HartCommand
	{
		private byte _undoType;

		public Command138Stub(DeviceStub device)
			: base(138, device.Device, string.Empty)
		{

		}

		public override bool SetData(byte[] data)
		{
			if (data.Length < 1)
			{
				return false;
			}

			_undoType = data[0];

			return true;
		}

		public override byte[] GetData() => new[] { _undoType };
	}
}
