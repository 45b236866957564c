/*
 * Minimal logging contract: one Error method taking a tag and a message.
 */
namespace SmartDeviceCommunicator.Domain
{
    public interface ILog
    {
        void Error(string tag, string message);
    }
}
