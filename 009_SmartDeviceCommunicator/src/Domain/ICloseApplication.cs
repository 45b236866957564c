/*
 * A single operation that closes the application, implemented elsewhere.
 */
namespace SmartDeviceCommunicator.Domain
{
    public interface ICloseApplication
    {
        void CloseApplication();
    }
}
