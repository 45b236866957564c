/*
 * Runs a sequence of ICommand objects asynchronously under a CancellationToken. It raises Begin,
 * PreExecute and End events, plus CommandExecuted and Canceled per command. The public On methods
 * let callers raise the lifecycle events directly. Decision lists Retry, Ignore and Cancel as
 * choices.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Runner
{
    public enum Decision
    {
        Retry,
        Ignore,
        Cancel
    }

    public interface ICommandsRunner
    {
        Task Execute(IEnumerable<ICommand> commands, CancellationToken cancellationToken);

        event EventHandler<ExecuteEventArgs> Begin;
        event EventHandler<ExecuteEventArgs> PreExecute;
        event EventHandler<ExecuteEventArgs> End;
        event EventHandler<CommandEventArgs> CommandExecuted;
        event EventHandler<CommandEventArgs> Canceled;

        void OnEnd(ExecuteEventArgs e);
        void OnBegin(ExecuteEventArgs e);
        void OnPreExecute(ExecuteEventArgs e);
    }
}
