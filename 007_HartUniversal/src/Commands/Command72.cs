/*
 * Sends a single squawk control code and keeps the echoed byte in SquawkCode, separate from the
 * requested value in the private field.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command72 : HartCommand
    {
        private readonly SquawkControlCodes _squawkCode;

        public Command72(Device device, SquawkControlCodes squawkCode)
            : base(72, device, "Squawk")
        {
            _squawkCode = squawkCode;
        }

        public SquawkControlCodes SquawkCode { get; private set; }

        public override byte[] GetData()
        {
            return new[] {(byte) _squawkCode};
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            SquawkCode = (SquawkControlCodes) data[0];
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                // Status 9 is the only value given its own text here; all others go to the base
                // class.
                case 9:
                    return "Unable to Squawk";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
