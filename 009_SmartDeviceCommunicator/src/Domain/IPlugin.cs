/*
 * Pairs a Xamarin.Forms view with the BaseModel that backs it.
 */
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Domain
{
    public interface IPlugin
    {
        View Gui { get; }
        BaseModel Model { get; }
    }
}
