/*
 * Wraps the command that just succeeded or was canceled, for SingleCommandRunner's CommandExecuted
 * and Canceled events.
 */
using Hart.CommandTransaction;
using System;

namespace SmartDeviceCommunicator.Runner
{
    public class CommandEventArgs : EventArgs
    {
        public ICommand Command { get; private set; }

        public CommandEventArgs(ICommand command)
        {
            Command = command;
        }
    }
}
