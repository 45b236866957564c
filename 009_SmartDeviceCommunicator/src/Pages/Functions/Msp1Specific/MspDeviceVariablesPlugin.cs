/*
 * Wraps an MspDeviceVariablesConfigPage as a plugin, with the page as Model and its view as Gui.
 */
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    public class MspDeviceVariablesPlugin : IPlugin
    {
        private readonly MspDeviceVariablesConfigPage _mspConfigurationPage;

        public MspDeviceVariablesPlugin(MspDeviceVariablesConfigPage deviceVariablesConfigPage)
        {
            _mspConfigurationPage = deviceVariablesConfigPage;
            // The view is read only once, here, so Gui keeps returning the same table instance.
            Gui = _mspConfigurationPage.FunctionView;
        }

        public View Gui { get; }

        public BaseModel Model => _mspConfigurationPage;
    }
}
