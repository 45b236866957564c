/*
 * Runs one ICommand at a time, reporting completion or cancellation through CommandEventArgs
 * events.
 */
using System;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Runner
{
    public interface ISingleCommandRunner
    {
        event EventHandler<CommandEventArgs> Canceled;
        event EventHandler<CommandEventArgs> CommandExecuted;

        void Execute(ICommand command);
    }
}
