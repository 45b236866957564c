/*
 * Runs a sequence of HART commands one after another on a background task. Each command, with its
 * error prompts and retries, is handed to an ISingleCommandRunner. Begin is raised on the caller's
 * thread before the task starts, PreExecute before each command with the number finished so far,
 * and End after the loop. CommandExecuted and Canceled are forwarded straight to the single
 * runner's events. _progress lives on the instance and is reset at the start of every Execute
 * call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Runner
{
    public class CommandsRunner : ICommandsRunner
    {
        protected readonly ISingleCommandRunner _commandRunner;
        protected int _progress;

        public CommandsRunner(ISingleCommandRunner singleCommandRunner)
        {
            _commandRunner = singleCommandRunner;
        }

        /// <summary>
        /// If the token is already canceled, StartNew never runs the body, so the task ends
        /// Canceled and End is not raised, although Begin already was.
        /// </summary>
        public virtual Task Execute(IEnumerable<ICommand> commands, CancellationToken cancellationToken)
        {
            _progress = 0;

            OnBegin(new ExecuteEventArgs(commands, null, _progress));

            var task = Task.Factory.StartNew(() =>
            {
                foreach (var command in commands)
                {
                    // Cancellation is checked only between commands, so a command and its retries
                    // always finish first. After a break End is still raised: canceling after 2 of
                    // 5 commands gives End with Progress 2. A Cancel decision from the single
                    // runner only raises Canceled; it does not stop this loop unless a handler
                    // cancels the token.
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    OnPreExecute(new ExecuteEventArgs(commands, command, _progress));

                    // Blocks the worker while the single runner waits for user answers on the main
                    // thread, which is why the loop must not run on the main thread.
                    _commandRunner.Execute(command);
                    // Counts every command attempted, including ignored failures, so Progress
                    // equals the number of commands attempted, whether they succeeded or not.
                    _progress++;
                }

                // If the single runner throws, the task faults before this line; that case and a
                // token cancelled before the task starts raise End from the continuation below.
                OnEnd(new ExecuteEventArgs(commands, null, _progress));

            }, cancellationToken);

            task.ContinueWith(t => OnEnd(new ExecuteEventArgs(commands, null, _progress)),
                CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion, TaskScheduler.Default);
            return task;
        }

        public event EventHandler<ExecuteEventArgs> Begin;
        public event EventHandler<ExecuteEventArgs> PreExecute;

        public event EventHandler<CommandEventArgs> CommandExecuted
        {
            // Handlers attach directly to the single runner, so they receive it, not this runner,
            // as sender.
            add { _commandRunner.CommandExecuted += value; }
            remove { _commandRunner.CommandExecuted -= value; }
        }

        public event EventHandler<CommandEventArgs> Canceled
        {
            add { _commandRunner.Canceled += value; }
            remove { _commandRunner.Canceled -= value; }
        }

        public event EventHandler<ExecuteEventArgs> End;

        /// <summary>
        /// The handler is copied first so an unsubscribe on another thread cannot null it between
        /// the check and the call.
        /// </summary>
        public virtual void OnEnd(ExecuteEventArgs e)
        {
            var handler = End;

            if (handler != null)
                handler(this, e);
        }

        public virtual void OnBegin(ExecuteEventArgs e)
        {
            var handler = Begin;

            if (handler != null)
                handler(this, e);
        }

        public virtual void OnPreExecute(ExecuteEventArgs e)
        {
            var handler = PreExecute;

            if (handler != null)
                handler(this, e);
        }
    }
}
