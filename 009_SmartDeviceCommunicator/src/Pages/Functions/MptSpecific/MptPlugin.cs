/*
 * Pairs an MptModel with its MptPageView so the page can be handed around as an IPlugin, with the
 * view as Gui and the model as Model.
 */
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class MptPlugin : IPlugin
    {
        private readonly MptPageView _view;
        private readonly MptModel _model;

        public MptPlugin(MptModel model, MptPageView view)
        {
            _view = view;
            _model = model;
        }

        public Xamarin.Forms.View Gui => _view;

        public BaseModel Model => _model;
    }
}
