/*
 * Edits one row of a user table using an op code and an X/Y pair, then parses the row and the
 * table status from the reply. Command149 reuses this class under another number through the
 * protected constructor. Index counts from zero on this side and from one on the wire.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command148 : HartCommand
    {
        private readonly UserTableOpCodes _opCode;

        private readonly float _x;
        private readonly float _y;

        public Command148(Device device, UserTableOpCodes opCode, byte index, float x, float y)
            : this(148, device, opCode, index, x, y, "Edit output user table")
        { }

        protected Command148(byte cmdNo, Device device, UserTableOpCodes opCode, byte index, float x, float y, string description)
            : base(cmdNo, device, description)
        {
            _opCode = opCode;
            Index = index;
            _x = x;
            _y = y;
        }

        public byte Index { get; }
        public float X { get; private set; }
        public float Y { get; private set; }
        public UserTableStatusFlags TableStatus { get; private set; }
        public UserTableInfo TableInfo { get; private set; }

        public override byte[] GetData()
        {
            var data = new byte[10];
            data[0] = (byte)_opCode;
            // Index 0 goes out as 1; Index 255 wraps to 0 in the byte cast.
            data[1] = (byte)(Index + 1);
            // X and Y go out with every op code; a read sends the zeros it was given.
            SetFloatValue(_x, data, 2);
            SetFloatValue(_y, data, 6);

            return data;
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 15)
            {
                return false;
            }
            // Only Read and Insert replies have their row checked and X and Y parsed; for other op
            // codes X and Y keep their previous values.
            if (_opCode == UserTableOpCodes.Read || (_opCode == UserTableOpCodes.Insert))
            {
                // A reply byte of 1 gives 0, which matches Index 0; a mismatch throws instead of
                // returning false.
                var index = data[1] - 1;
                if (Index != index)
                {
                    throw new System.IndexOutOfRangeException(index + " != " + Index);
                }
                X = GetFloatValue(data, 2);
                Y = GetFloatValue(data, 6);
            }
            // The table info starts at byte 10 and the status flags sit at byte 14, which is why
            // at least 15 bytes are required.
            TableInfo = new UserTableInfo(data, 10);
            TableStatus = (UserTableStatusFlags) (data[14]);
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 11:
                    return "Bad configuration (table in use)";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
