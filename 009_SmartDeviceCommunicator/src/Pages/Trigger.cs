/*
 * Triggers for Bluetooth switching and connection start or failure.
 */
namespace SmartDeviceCommunicator.Pages
{
    public enum Trigger
    {
        BluetoothTurnedOff,
        BluetoothTurnedOn,
        ConnectingStarted,
        ConnectingFailed,
    }
}
