/*
 * Wraps another IModem and passes each call through unchanged. SendFrame, Open, Close and Active
 * all delegate to the wrapped instance, so it behaves exactly like that modem and returns its
 * results.
 */
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Modules
{
    public class DebugModem : IModem
    {
        private readonly IModem _modemImplementation;

        public DebugModem(IModem modemImplementation)
        {
            _modemImplementation = modemImplementation;
        }

        public int SendFrame(byte[] txBuffer, byte[] rxBuffer)
        {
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
