/*
 * Sends a one-byte lock code, stores the echoed code in LockCode, and adds text for the
 * lock-specific status values.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command71 : HartCommand
    {
        /// <summary>
        /// The request value sent by GetData; it stays separate from LockCode, which only SetData
        /// fills.
        /// </summary>
        private readonly LockDeviceCodes _lockCode;

        public Command71(Device device, LockDeviceCodes lockCode)
            : base(71, device, "Lock Device")
        {
            _lockCode = lockCode;
        }

        public LockDeviceCodes LockCode { get; private set; }

        public override byte[] GetData()
        {
            return new[] {(byte)_lockCode};
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            // The byte is cast without a range check, so an unlisted value becomes an unnamed
            // LockDeviceCodes value.
            LockCode = (LockDeviceCodes) data[0];
            return true;
        }

        /// <summary>
        /// Values 32 to 36 use the same wording as in Command82 and Command83; any value not listed
        /// falls through to the base description.
        /// </summary>
        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 10:
                    return "Invalid Lock Code";

                case 11:
                    return "Cannot Lock Device";

                case 32:
                    return "Busy (A DR Could Not Be Started)";

                case 33:
                    return "DR Initiated";

                case 34:
                    return "DR Running";

                case 35:
                    return "DR Dead";

                case 36:
                    return "DR Conflict";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
