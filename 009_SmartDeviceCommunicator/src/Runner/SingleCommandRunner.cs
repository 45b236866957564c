/*
 * Runs one command and sends any error status or exception to subclass hooks that return Retry,
 * Ignore or Cancel. Retry calls Execute again recursively with no limit here; any limit comes from
 * the hook. Success raises CommandExecuted, Cancel raises Canceled, and Ignore raises nothing.
 */
using Hart.CommandTransaction;
using System;

namespace SmartDeviceCommunicator.Runner
{
    public abstract class SingleCommandRunner : ISingleCommandRunner
    {
        public virtual void Execute(ICommand command)
        {
            try
            {
                command.Execute();

                // Only IsError leads to a hook; OnWarning is not called from this method.
                if (command.Status.IsError)
                {
                    // Runs inside the try, so if OnError or a retried Execute throws, the catch
                    // below hands that exception to OnException.
                    var decision = OnError(command);
                    HandleDecision(decision, command);
                }
                else
                    OnCommandExecuted(new CommandEventArgs(command));
            }
            catch (Exception ex)
            {
                // Outside the try: an exception thrown by OnException or by its decision's retry
                // propagates to the caller.
                HandleException(ex, command);
            }

        }

        private void HandleException(Exception exception, ICommand command)
        {
             var decision = OnException(exception, command);
             HandleDecision(decision, command);
        }

        private void HandleDecision(Decision decision, ICommand command)
        {
            // No default branch, so any other Decision value behaves like Ignore.
            switch (decision)
            {
                case Decision.Retry:
                    // Each retry adds a stack frame and reports events as a fresh run of the same
                    // command.
                    Execute(command);
                    break;

                case Decision.Ignore:
                    break;

                case Decision.Cancel:
                    OnCanceled(new CommandEventArgs(command));
                    break;
            }
        }

        protected abstract Decision OnError(ICommand command);
        protected abstract Decision OnWarning(ICommand command);
        protected abstract Decision OnException(Exception exception, ICommand command);

        public event EventHandler<CommandEventArgs> CommandExecuted;
        public event EventHandler<CommandEventArgs> Canceled;

        protected virtual void OnCommandExecuted(CommandEventArgs e)
        {
            var handler = CommandExecuted;

            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnCanceled(CommandEventArgs e)
        {
            var handler = Canceled;

            if (handler != null)
                handler(this, e);
        }
    }
}
