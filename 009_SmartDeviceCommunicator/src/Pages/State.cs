/*
 * Page states for Bluetooth and connection progress; Unknown is the default.
 */
namespace SmartDeviceCommunicator.Pages
{
    public enum State
    {
        Unknown,
        BluetoothOff,
        Connecting,
        Failed,
    }
}
