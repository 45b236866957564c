/*
 * Contract for a simulated device that turns a command number and payload into reply bytes.
 */
namespace Hart.Universal.Mocks
{
    public interface IDeviceStub
    {
        Device Device { get; }
        byte CommandStatus { get; }

        byte[] ProcessFrame(byte command, byte[] data);
    }
}
