/*
 * Wraps another IModem and blocks the calling thread for a fixed delay before each SendFrame,
 * passing Open, Close and Active straight through.
 */
using Hart.CommandTransaction;
using Java.Lang;

namespace SmartDeviceCommunicator.Modules
{
    public class DelayedModem : IModem
    {
        private readonly IModem _modemImplementation;
        /// <summary>
        /// Milliseconds to wait before every frame; defaults to 250 and is set only in the
        /// constructor.
        /// </summary>
        private int _delayMs;

        public DelayedModem(IModem modemImplementation, int delayMs = 250)
        {
            _delayMs = delayMs;
            _modemImplementation = modemImplementation;
        }

        public int SendFrame(byte[] txBuffer, byte[] rxBuffer)
        {
            // This is Java.Lang.Thread.Sleep, which blocks the caller. With the default, each
            // frame, including the first after Open, takes at least 250 ms longer.
            Thread.Sleep(_delayMs);
            return _modemImplementation.SendFrame(txBuffer, rxBuffer);
        }

        public void Open()
        {
            _modemImplementation.Open();
        }

        public void Close()
        {
            _modemImplementation.Close();
        }

        public bool Active
        {
            get
            {
                return _modemImplementation.Active;
            }
        }
    }
}
