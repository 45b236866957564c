/*
 * Sends one UndoType byte (0 zero trim, 1 sensor trim, 2 analog output trim) and stores the first
 * byte of the reply in the UndoType property.
 */
using System;
using Hart.Universal;

namespace Hart.MpcSpecific.Commands
{
    public class Command138 : HartCommand
    {
        private readonly UndoType _undoType;

        public Command138(Device device, UndoType undoType) : base(138, device, "Undo trims")
        {
            _undoType = undoType;
        }

        public UndoType UndoType { get; private set; }

        public override Byte[] GetData()
        {
            return new[] {(Byte) _undoType};
        }

        public override Boolean SetData(Byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            // The enum cast accepts any byte, so values above 2 are kept as plain numbers.
            UndoType = (UndoType) data[0];
            return true;
        }
    }
}
