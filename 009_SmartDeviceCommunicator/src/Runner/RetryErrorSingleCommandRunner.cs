/*
 * Retries a failing command automatically instead of asking the user, and gives up with Ignore
 * after the third failed attempt in a row. Exceptions still go to the inherited user prompt.
 */
using Hart.CommandTransaction;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Runner
{
    public class RetryErrorSingleCommandRunner : CustomSingleCommandRunner
    {
        /// <summary>
        /// Counts consecutive error statuses across calls; it is reset after giving up or after a
        /// success.
        /// </summary>
        private int _retryCount;

        public RetryErrorSingleCommandRunner(Page parentActivity)
            : base(parentActivity) {}

        protected override Decision OnError(ICommand command)
        {
            // Pre-increment: the first and second errors give counts 1 and 2 and retry, the third
            // gives 3, resets to 0 and ignores. That means three attempts per command.
            if (++_retryCount < 3)
                return Decision.Retry;

            _retryCount = 0;
            return Decision.Ignore;
        }

        protected override void OnCommandExecuted(CommandEventArgs e)
        {
            // Resetting on success lets the next command start with a fresh count of zero.
            if (!e.Command.Status.IsError)
                _retryCount = 0;

            base.OnCommandExecuted(e);
        }
    }
}
