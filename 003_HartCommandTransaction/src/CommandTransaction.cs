/*
 * Runs one request and response exchange with a device over a modem and records the outcome as a
 * status. Execute holds a lock on the modem object, opens it, and sends the subclass-built
 * transmit frame into a subclass-supplied receive buffer. It then passes the reply through the
 * subclass parsers in order: frame check, command status, then data. The modem is closed even when
 * a step throws. CommandExecuted fires only when the run finishes without an exception, because a
 * thrown exception leaves before that call.
 */
namespace Hart.CommandTransaction
{
    using System;
    using System.Threading.Tasks;

    public abstract class CommandTransaction: ICommand
    {
        public event EventHandler CommandExecuted;

        public IDevice Device { get; }
        public IModem Modem { get; }
        public ICommandStatus Status { get; private set; }
        public string Description { get; }

        protected CommandTransaction(IModem modem, IDevice device, string description)
        {
            this.Modem = modem;
            this.Device = device;
            this.Description = description;
        }

        protected abstract byte[] GetTxFrame();
        protected abstract byte[] GetRxFrame();
        protected abstract bool TryParseRxFrame(byte[] frame, int received);
        protected abstract ICommandStatus GetCommandStatus();
        protected abstract bool TryParseRxFrameData();

        public virtual void Execute()
        {
            lock (this.Modem)
            {
                try
                {
                    this.Modem.Open();

                    var txFrame = this.GetTxFrame();
                    var rxBuffer = this.GetRxFrame();

                    // A count of zero or less is treated as no reply; otherwise the count tells
                    // the frame parser how many bytes of the buffer are valid.
                    var received = this.Modem.SendFrame(txFrame, rxBuffer);
                    if (received > 0)
                    {
                        var success = this.TryParseRxFrame(rxBuffer, received);
                        if (success)
                        {
                            this.Status = this.GetCommandStatus();
                            // A warning status still lets the data be parsed; a data parse failure
                            // replaces the device-reported status.
                            if (!this.Status.IsError && !this.TryParseRxFrameData())
                            {
                                this.Status = new Statuses.ParseFrameDataError();
                            }
                        }
                        else
                        {
                            this.Status = new Statuses.BadCrc();
                        }
                    }
                    else
                    {
                        this.Status = new Statuses.NoResponse();
                    }

                }
                finally
                {
                    this.Modem.Close();
                }
            }

            this.OnCommandExecuted();
        }

        public Task ExecuteAsync() {
            // Any exception thrown by Execute is captured in the returned task.
            return Task.Factory.StartNew(this.Execute);
        }

        protected virtual void OnCommandExecuted()
        {
            this.CommandExecuted?.Invoke(this, EventArgs.Empty);
        }
    }
}
