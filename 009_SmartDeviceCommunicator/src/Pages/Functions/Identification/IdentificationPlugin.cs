/*
 * Pairs an identification model with its view behind IPlugin: Gui returns the view and Model
 * returns the model, both fixed at construction.
 */
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class IdentificationPlugin : IPlugin
    {
        #region Private fields

        readonly IdentificationModel _model;
        readonly IdentificationView _view;

        #endregion

        #region Public interface

        public View Gui => _view;

        public BaseModel Model => _model;

        #endregion

        #region Public constructors

        public IdentificationPlugin(IdentificationModel model, IdentificationView view)
        {
            _model = model;
            _view = view;
        }

        #endregion
    }
}
