/*
 * Makes an ApisConfigurationFunctionPage usable as an IPlugin: the page's FunctionView becomes Gui
 * and the page itself is returned as Model.
 */
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;


namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class ApisPlugin : IPlugin
    {
        private readonly ApisConfigurationFunctionPage _apisConfigurationPage;

        public ApisPlugin(ApisConfigurationFunctionPage apisConfigurationPage)
        {
            _apisConfigurationPage = apisConfigurationPage;
            // Gui keeps the view read here, so a later change to the page's FunctionView is not
            // seen through Gui.
            Gui = _apisConfigurationPage.FunctionView;
        }

        public View Gui { get; }

        public BaseModel Model
        {
            get { return _apisConfigurationPage; }
        }
    }
}
