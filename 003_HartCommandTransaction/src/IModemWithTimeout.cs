/*
 * Modem variant whose SendFrame also takes a timeout argument.
 */
namespace Hart.CommandTransaction
{
    public interface IModemWithTimeout : IModem
    {
        int SendFrame(byte[] txBuffer, byte[] rxBuffer, int timeout);
    }
}
