/*
 * Runs a list of commands over and over on a background task until the token is cancelled, passing
 * each command to the single-command runner. It raises a begin event, an event before each
 * command, and exactly one end event, and carries a progress count that keeps rising across
 * passes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Runner;

namespace SmartDeviceCommunicator.Pages.Functions.Variables
{
    public class CommandsLoopRunner : CommandsRunner
    {
        public CommandsLoopRunner(ISingleCommandRunner singleCommandRunner)
            :base(singleCommandRunner)
        {
        }

        public override Task Execute(IEnumerable<ICommand> commands, CancellationToken cancellationToken)
        {
            _progress = 0;
            OnBegin(new ExecuteEventArgs(commands, null, _progress));

            var ended = false;
            var task = Task.Factory.StartNew(() =>
            {
                try
                {
                    // Each pass of this loop runs the whole list again, so only cancellation ends
                    // it; an empty list makes it spin without pausing.
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        foreach (var command in commands)
                        {
                            // The token is checked before every command, so cancelling stops the
                            // current pass between commands rather than waiting for it to finish.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }

                            OnPreExecute(new ExecuteEventArgs(commands, command, _progress));

                            _commandRunner.Execute(command);

                            // Progress is never reset between passes; for example, two passes over
                            // three commands leave it at 6.
                            _progress++;
                        }
                    }
                }
                finally
                {
                    // OnEnd is raised whether the loop finishes or a command throws. If the token
                    // is already cancelled before the task starts, the continuation below raises it.
                    ended = true;
                    OnEnd(new ExecuteEventArgs(commands, null, _progress));
                }
            }, cancellationToken);

            task.ContinueWith(t =>
            {
                if (!ended)
                {
                    OnEnd(new ExecuteEventArgs(commands, null, _progress));
                }
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler.Default);

            return task;
        }
    }
}
