/*
 * Fixed outcome statuses for the transaction layer. Each one is constant and never a warning, and
 * only NoError is not an error. CommandTransaction sets NoResponse when nothing is received and
 * BadCrc when frame parsing fails. It sets ParseFrameDataError when data parsing fails after a
 * non-error status.
 */
namespace Hart.CommandTransaction.Statuses
{
    public class BadCrc : ICommandStatus
    {
        public bool IsError => true;

        public bool IsWarning => false;

        public override string ToString()
        {
            return "Invalid frame or bad check sum";
        }
    }

    public class NoError : ICommandStatus
    {
        public bool IsError => false;

        public bool IsWarning => false;

        public override string ToString()
        {
            return "OK";
        }
    }

    public class NoResponse : ICommandStatus
    {
        public bool IsError => true;

        public bool IsWarning => false;

        public override string ToString()
        {
            return "No response";
        }
    }

    public class ParseFrameDataError : ICommandStatus
    {
        public bool IsError => true;

        public bool IsWarning => false;

        public override string ToString()
        {
            return "Parse frame data error";
        }
    }

    public class ParseFrameError : ICommandStatus
    {
        public bool IsError => true;

        public bool IsWarning => false;

        public override string ToString()
        {
            return "Parse frame error";
        }
    }
}
