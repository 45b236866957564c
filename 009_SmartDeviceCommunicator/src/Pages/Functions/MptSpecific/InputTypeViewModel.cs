/*
 * Offers the two input types, resistance and voltage, and keeps the choice in the MptModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class InputTypeViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly MptModel _mptModel;

        public InputTypeViewModel(MptModel mptModel)
        {
            _mptModel = mptModel;
            _mptModel.SelectedInputTypeChanged += MptModelOnSelectedInputTypeChanged;
        }

        private void MptModelOnSelectedInputTypeChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(SelectedInputType));
        }

        public IEnumerable<string> InputTypes => new[] { AppResources.Resistance, AppResources.Voltage };

        public string SelectedInputType
        {
            get => _mptModel.SelectedInputType;
            set
            {
                // The picker writes back the value it just read; only a real change resets the
                // later choices.
                if (value != null && value != _mptModel.SelectedInputType)
                {
                    _mptModel.SelectedInputType = value;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            _mptModel.SelectedInputTypeChanged -= MptModelOnSelectedInputTypeChanged;
        }
    }
}
