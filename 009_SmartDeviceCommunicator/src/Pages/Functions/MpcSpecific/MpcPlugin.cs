/*
 * Exposes an MpcConfigurationFunctionPage as a plugin: the page serves as the model, and its view
 * is built once in the constructor and kept as the GUI.
 */
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public class MpcPlugin : IPlugin
    {
        private readonly MpcConfigurationFunctionPage _mpcConfigurationPage;

        public MpcPlugin(MpcConfigurationFunctionPage mpcConfigurationPage)
        {
            _mpcConfigurationPage = mpcConfigurationPage;
            Gui = _mpcConfigurationPage.FunctionView;
        }

        public View Gui { get; }
        public BaseModel Model => _mpcConfigurationPage;
    }
}
