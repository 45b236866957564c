/*
 * Exposes an MSP configuration page as a plugin: Gui is the page's view, and Model is the page
 * itself.
 */
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    public class MspPlugin : IPlugin
    {
        private readonly MspConfigurationFunctionPage _mspConfigurationPage;

        public MspPlugin(MspConfigurationFunctionPage mspConfigurationPage)
        {
            _mspConfigurationPage = mspConfigurationPage;
            // The view is built once, at construction.
            Gui = _mspConfigurationPage.FunctionView;
        }

        public View Gui { get; }
        public BaseModel Model => _mspConfigurationPage;
    }
}
