using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Runner;

namespace SmartDeviceCommunicator.Pages.Functions.Variables
{
    /// <summary>
    /// Runner that repeats the whole command list until the token is cancelled, rather than running
    /// it once.
    /// </summary>
    public class CommandsLoopRunner : CommandsRunner
    {
        public CommandsLoopRunner(ISingleCommandRunner singleCommandRunner)
            :base(singleCommandRunner)
        {
        }

        /// <summary>
        /// _progress counts every command run across all passes, so it keeps rising and is not
        /// bounded by the list length.
        /// </summary>
        public override Task Execute(IEnumerable<ICommand> commands, CancellationToken cancellationToken)
        {
            _progress = 0;
            OnBegin(new ExecuteEventArgs(commands, null, _progress));

            return Task.Factory.StartNew(() =>
            {
                // An empty list with no cancellation makes this loop spin without end.
                // Cancellation is checked between commands, so a running command is not
                // interrupted.
                while (!cancellationToken.IsCancellationRequested)
                {
                    foreach (var command in commands)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        OnPreExecute(new ExecuteEventArgs(commands, command, _progress));

                        _commandRunner.Execute(command);

                        _progress++;
                    }
                }

                // OnEnd is raised only if the task body runs. If the token is already cancelled
                // before the task starts, StartNew skips the body and OnEnd is never raised.
                OnEnd(new ExecuteEventArgs(commands, null, _progress));
            }, cancellationToken);
        }
    }
}
