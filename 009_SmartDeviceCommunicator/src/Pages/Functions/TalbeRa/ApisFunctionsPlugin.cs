/*
 * Wraps ApisFunctionsPage as a plugin, offering its table view as Gui and the same instance as
 * Model.
 */
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;

// ReSharper disable RedundantUsingDirective
using Xamarin.Forms.Xaml;
// ReSharper restore RedundantUsingDirective

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class ApisFunctionsPlugin : IPlugin
    {
        private readonly ApisFunctionsPage _apisFunctionsPage;

        public ApisFunctionsPlugin(ApisFunctionsPage apisFunctionsPage)
        {
            _apisFunctionsPage = apisFunctionsPage;
            // Building the view here also sets ManualDiagPosition, which ReadCommandsDone needs,
            // before any read can finish.
            Gui = _apisFunctionsPage.GetView();
        }

        public View Gui { get; }

        public BaseModel Model => _apisFunctionsPage;
    }
}
