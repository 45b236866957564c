/*
 * Runs a fixed list of commands against one device in order, through a single modem. Execution
 * stops at the first failure. Status then reports the outcome of the last command that was
 * executed.
 */
using Hart.CommandTransaction;
using Hart.Universal;
using System.Linq;

namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    public class MultipleCommandTransaction : ICommand
    {
        public readonly HartCommand[] Commands;
        public MultipleCommandTransaction(IModem modem, Device device, params HartCommand[] cmds)
        {
            Modem = modem;
            Device = device;
            Commands = cmds;
        }
        public IModem Modem { get; }

        public Device Device { get; }

        public void Execute()
        {
            // Select is lazy, so each transaction is built only just before it runs. After a
            // break, no later transactions are created. With an empty list, Status stays null.
            foreach (var t in Commands.Select(CommandTransaction))
            {
                t.Execute();
                Status = t.Status;
                if(t.Status.IsError)
                    break;
            }
        }

        ICommand CommandTransaction(HartCommand cmd)
        {
            // Command 0 is sent as a short-frame transaction, and every other command as a
            // long-frame one. Both are sent as the primary master.
            if (cmd.CmdNo == 0)
                return new Hart.Universal.CommandTransactions.HartShortCommandTransaction(Modem, cmd, AppSettings.PrimaryMaster);
            return new Hart.Universal.CommandTransactions.HartLongCommandTransaction(Modem, cmd, AppSettings.PrimaryMaster);
        }

        /// <summary>
        /// At least one command is required here, because an empty list makes this indexer throw.
        /// </summary>
        public string Description { get { return Commands[0].Description; } }

        public ICommandStatus Status { get; private set;}
    }
}
