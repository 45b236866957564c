/*
 * Ignores every error status without asking the user, so the sequence moves on; exceptions still
 * reach the user prompts inherited from CustomSingleCommandRunner.
 */
using Hart.CommandTransaction;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Runner
{
    public class NoErrorSingleCommandRunner : CustomSingleCommandRunner
    {
        public NoErrorSingleCommandRunner(Page parentActivity)
            : base(parentActivity) { }

        protected override Decision OnError(ICommand command)
        {
            return Decision.Ignore;
        }
    }
}
