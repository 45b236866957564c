/*
 * Runs one request/response exchange with a modem as a template. Execute opens the modem, has the
 * subclass build the transmit and receive buffers, sends, then asks the subclass to validate and
 * parse the reply, and records the outcome in Status. The modem is closed on every path. Status
 * stays null until an Execute finishes without throwing.
 */
using Hart.CommandTransaction;
using Hart.CommandTransaction.Statuses;
using System;

namespace SmartDeviceCommunicator.Pages.BtmConfig
{
    abstract class BTMCommandTransaction : ICommand
    {
        private readonly IModem modem;
        protected byte[] txFrame;
        protected byte[] rxFrame;
        protected ICommandStatus commandStatus;
        /// <summary>
        /// Count returned by SendFrame; zero is read as no reply at all.
        /// </summary>
        protected int received;

        protected abstract void InitTxFrame();
        protected abstract void InitRxFrame();
        protected abstract bool IsRxFrameValid();
        protected abstract bool ProcessRxFrame();

        protected String description = "Abstract command";

        public BTMCommandTransaction(IModem modem, String description)
        {
            this.modem = modem;
            this.description = description;
        }

        public ICommandStatus Status
        {
            get
            {
                return commandStatus;
            }
        }

        public virtual void Execute()
        {
            // Locking on the shared modem keeps two transactions on it from interleaving their
            // open, send and close.
            lock (modem)
            {
                try
                {
                    modem.Open();

                    InitTxFrame();
                    InitRxFrame();

                    received = modem.SendFrame(txFrame, rxFrame);

                    // A reply that fails validation with bytes received is reported as BadCrc; a
                    // valid one that ProcessRxFrame rejects becomes ParseFrameError.
                    if (IsRxFrameValid())
                    {
                        commandStatus = new NoError();

                        if (!ProcessRxFrame())
                            commandStatus = new ParseFrameError();
                    }
                    else if(received == 0)
                        commandStatus = new NoResponse();
                    else
                        commandStatus = new BadCrc();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    modem.Close();
                }
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public IModem Modem
        {
            get
            {
                return modem;
            }
        }
    }
}
