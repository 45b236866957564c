/*
 * Carries the whole command sequence, the command about to run (null for Begin and End) and the
 * number of commands finished, for CommandsRunner's events.
 */
using System;
using System.Collections.Generic;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Runner
{
    public class ExecuteEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the same enumerable that was passed to Execute, not a copy, so enumerating it
        /// again re-runs any lazy query behind it.
        /// </summary>
        public IEnumerable<ICommand> Commands { get; private set; }
        public ICommand CurrentCommand { get; private set; }
        public int Progress { get; private set; }

        public ExecuteEventArgs(IEnumerable<ICommand> commands, ICommand currentCommand, int progress)
        {
            Commands = commands;
            CurrentCommand = currentCommand;
            Progress = progress;
        }
    }
}
