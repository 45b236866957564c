/*
 * Wraps a VariablesPage as a plugin: its view is built once in the constructor, and the same page
 * instance is exposed as the model.
 */
using SmartDeviceCommunicator.Pages.Base;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;


namespace SmartDeviceCommunicator.Pages.Functions.Variables
{
    public class VariablesPlugin : IPlugin
    {
        private readonly VariablesPage _variablesPage;

        public VariablesPlugin(VariablesPage variablesPage)
        {
            _variablesPage = variablesPage;

            Gui = _variablesPage.GetView();
        }

        public View Gui { get; }

        public BaseModel Model => _variablesPage;
    }
}
