/*
 * States of the device selection page; Unknown is the default zero value.
 */
namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    enum State
    {
        Unknown,
        ReadyForSearch,
        Searching,
    }
}
