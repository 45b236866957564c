/*
 * States of the modem selection page; Unknown is the zero default.
 */
namespace SmartDeviceCommunicator.Pages.SelectModem
{
    public enum State
    {
        Unknown,
        BluetoothOn,
        BluetoothOff,
        Discovering,
        Connecting,
    }
}
