/*
 * Bit 7 is dropped and the remaining bits are read as summary flags. An input of 0x80 therefore
 * gives no flags, and IsError is false.
 */
using Hart.Universal.Extensions;

namespace Hart.Universal.Statuses
{
    public class CommunicationsError : CommandStatus
    {
        public CommunicationsError(byte value)
        {
            Value = (CommunicationsErrorSummaryFlags)(value & 0x7F);
        }


        public CommunicationsErrorSummaryFlags Value { get; }


        public override string ToString()
        {
            return Value.GetDescription(Resource.ResourceManager);
        }

        public override bool IsError => (byte)Value != 0;

        public override bool IsWarning => false;
    }
}
