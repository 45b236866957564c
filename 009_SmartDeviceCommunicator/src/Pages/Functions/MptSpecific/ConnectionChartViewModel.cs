/*
 * Sums up how the selected sensor is wired, from the MptModel's input type, sensor type and
 * sensor connection (the leads of an RTD, or the thermocouples and their cold-junction
 * option). It is rebuilt whenever one of those changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Hart.Universal.Extensions;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class ConnectionChartViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly MptModel _mptModel;

        public ConnectionChartViewModel(MptModel mptModel)
        {
            _mptModel = mptModel;
            _mptModel.SelectedInputTypeChanged += MptModelOnChanged;
            _mptModel.SelectedSensorTypeChanged += MptModelOnChanged;
            _mptModel.SelectedSensorConnectionChanged += MptModelOnChanged;
        }

        private void MptModelOnChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(ConnectionChart));
        }

        public string ConnectionChart =>
            _mptModel.SensorType.GetDescription(AppResources.ResourceManager) + " (" + _mptModel.SelectedInputType + "): " +
            (_mptModel.SensorConnection ?? AppResources.Unknown);

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            _mptModel.SelectedInputTypeChanged -= MptModelOnChanged;
            _mptModel.SelectedSensorTypeChanged -= MptModelOnChanged;
            _mptModel.SelectedSensorConnectionChanged -= MptModelOnChanged;
        }
    }
}
