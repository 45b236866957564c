/*
 * Modem link; CommandTransaction treats the SendFrame result as the received byte count.
 */
namespace Hart.CommandTransaction
{
    public interface IModem
    {
        bool Active { get; }
        int SendFrame(byte[] txBuffer, byte[] rxBuffer);
        void Open();
        void Close();
    }
}
