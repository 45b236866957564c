/*
 * Supplies the list of sensor connections for an MptModel and keeps it in step with the model's
 * selected input type. A resistance input offers the RTD wirings and a voltage input offers the
 * cold-junction options, each shown as its resource-localized description. The selection itself
 * lives in the model: SelectedSensorConnection reads and writes MptModel.SensorConnection, and is
 * announced again whenever the model raises its connection-changed event. Dispose must be called
 * to detach from the model's events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Hart.Universal.Extensions;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class SensorConnectionViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly MptModel _mptModel;

        public SensorConnectionViewModel(MptModel mptModel)
        {
            _mptModel = mptModel;
            // The list is built before the handlers are subscribed, so the first list comes from
            // the input type at construction. No PropertyChanged is raised here because nothing
            // can be listening yet.
            SetSensorConnections();
            _mptModel.SelectedInputTypeChanged += MptModelOnSelectedInputTypeChanged;
            _mptModel.SelectedSensorConnectionChanged +=
                MptModelOnSelectedSensorConnectionChanged;
        }

        private void MptModelOnSelectedSensorConnectionChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(SelectedSensorConnection));
        }

        private void MptModelOnSelectedInputTypeChanged(object sender, EventArgs eventArgs)
        {
            // A rebuild also resets the model's connection, so a new input type always starts from
            // the first entry of its own list and never keeps a connection of the other kind.
            SetSensorConnections();
            OnPropertyChanged(nameof(SensorConnections));
        }

        private string[] _sensorconnections;
        private void SetSensorConnections()
        {
            // The check compares localized display strings, so SelectedInputType must hold exactly
            // AppResources.Resistance or AppResources.Voltage. Any other value leaves the previous
            // list unchanged, which is null before the first match, and leaves the model's
            // connection unchanged too.
            if (_mptModel.SelectedInputType == AppResources.Resistance)
            {
                _sensorconnections = new[]
                {
                    Hart.MptSpecific.SensorConnections._4_Wire.GetDescription(AppResources.ResourceManager),
                    Hart.MptSpecific.SensorConnections._3_Wire.GetDescription(AppResources.ResourceManager),
                    Hart.MptSpecific.SensorConnections._2_Wire.GetDescription(AppResources.ResourceManager)
                };
                _mptModel.SensorConnection = Hart.MptSpecific.SensorConnections._4_Wire.GetDescription(AppResources.ResourceManager);
                return;
            }
            if (_mptModel.SelectedInputType == AppResources.Voltage)
            {
                _sensorconnections = new[]
                {
                    MyCjcTypes.TC_NO_CJC.GetDescription(AppResources.ResourceManager),
                    MyCjcTypes.TC_INTERNAL_CJC.GetDescription(AppResources.ResourceManager),
                    MyCjcTypes.TC_EXTERNAL_CJC.GetDescription(AppResources.ResourceManager),
                    MyCjcTypes.TC_REMOTE_CJC.GetDescription(AppResources.ResourceManager),
                    MyCjcTypes.TCX2_NO_CJC.GetDescription(AppResources.ResourceManager),
                    MyCjcTypes.TCX2_INTERNAL_CJC.GetDescription(AppResources.ResourceManager),
                    MyCjcTypes.TCX2_EXTERNAL_CJC.GetDescription(AppResources.ResourceManager),
                    MyCjcTypes.TCX2_REMOTE_CJC.GetDescription(AppResources.ResourceManager)
                };
                _mptModel.SensorConnection = MyCjcTypes.TC_NO_CJC.GetDescription(AppResources.ResourceManager);
            }
        }

        public string SelectedSensorConnection
        {
            get
            {
                return _mptModel.SensorConnection;
            }
            set
            {
                _mptModel.SensorConnection = value;
            }
        }

        public IEnumerable<string> SensorConnections => _sensorconnections;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Detaches both handlers. Without this, the model's events keep the view model reachable
        /// and keep raising its PropertyChanged.
        /// </summary>
        public void Dispose()
        {
            _mptModel.SelectedInputTypeChanged -= MptModelOnSelectedInputTypeChanged;
            _mptModel.SelectedSensorConnectionChanged -= MptModelOnSelectedSensorConnectionChanged;
        }
    }
}
