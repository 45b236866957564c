/*
 * Exposes the additional parameters model to data binding: the cold-junction value, the channel
 * biases, the compensation-wire resistances and the user table points as text, with the units the
 * device reported. A read or write in the model refreshes every value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class AdditionalParametersViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly AdditionalParametersModel _model;

        public AdditionalParametersViewModel(AdditionalParametersModel model)
        {
            _model = model;
            // Dispose must be called to unsubscribe; until then the model's event holds this view
            // model.
            _model.ModelChanged += ModelOnModelChanged;
        }

        /// <summary>
        /// The model only says that something changed, so every bound property is announced.
        /// </summary>
        private void ModelOnModelChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(ExternalCjcValue));
            OnPropertyChanged(nameof(ExternalCjcUnit));
            OnPropertyChanged(nameof(BiasChan0));
            OnPropertyChanged(nameof(BiasChan1));
            OnPropertyChanged(nameof(BiasUnit));
            OnPropertyChanged(nameof(WireResComp0));
            OnPropertyChanged(nameof(WireResComp1));
            // The lists are the model's own instances; this notification makes bindings re-read
            // them, but editing a cell in place raises nothing.
            OnPropertyChanged(nameof(UserTableX));
            OnPropertyChanged(nameof(UserTableY));
        }

        /// <summary>
        /// Setters pass text to the model unchecked; the model's IsValid decides whether it parses.
        /// </summary>
        public string ExternalCjcValue { get => _model.ExternalCjcValue; set => _model.ExternalCjcValue = value; }
        public string BiasChan0 { get => _model.BiasChan0; set => _model.BiasChan0 = value; }
        public string BiasChan1 { get => _model.BiasChan1; set => _model.BiasChan1 = value; }
        public string WireResComp0 { get => _model.WireResComp0; set => _model.WireResComp0 = value; }
        public string WireResComp1 { get => _model.WireResComp1; set => _model.WireResComp1 = value; }
        /// <summary>
        /// Read-only, because units change only when the device answers.
        /// </summary>
        public string ExternalCjcUnit => _model.ExternalCjcUnit;
        public string BiasUnit => _model.BiasUnit;
        public List<string> UserTableX => _model.UserTableX;
        public List<string> UserTableY => _model.UserTableY;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Every call here passes an explicit name, so CallerMemberName is not used.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor.
            _model.ModelChanged -= ModelOnModelChanged;
        }
    }
}
