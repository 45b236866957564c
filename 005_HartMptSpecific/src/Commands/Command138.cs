/*
 * Sends undo-settings command 138 as a single byte taken from the undo type given to the
 * constructor. SetData reads the first reply byte into UndoType and rejects an empty reply.
 */
namespace Hart.MptSpecific.Commands
{
	using Hart.Universal;

	public class Command138 : HartCommand
	{
		private readonly UndoType _undoType;

		public Command138(Device device, UndoType undoType)
			: base(138, device, "Undo settings")
		{
			_undoType = undoType;
		}

		public UndoType UndoType { get; private set; }

		public override byte[] GetData() => new[] { (byte)_undoType };

		public override bool SetData(byte[] data)
		{
			if (data.Length < 1)
			{
				return false;
			}

			this.UndoType = (UndoType)data[0];

			return true;
		}
	}
}
