/*
 * Triggers for Bluetooth and discovery changes on the modem selection page.
 */
namespace SmartDeviceCommunicator.Pages.SelectModem
{
    public enum Trigger
    {
        BluetoothTurnedOff,
        BluetoothTurnedOn,
        DiscoveryStarted,
        DiscoveryEnded,
    }
}
