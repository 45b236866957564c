/*
 * Triggers paired with the device selection page's State enum.
 */
namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    enum Trigger
    {
        ReadyToSearch,
        DoSearch,
    }
}
