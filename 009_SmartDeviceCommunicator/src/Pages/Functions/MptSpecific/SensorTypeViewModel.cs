/*
 * Supplies the list of sensor types for an MptModel and rebuilds it whenever the model's input
 * type changes. A chosen description is mapped back to a SensorTypes value, which is stored in the
 * model. Each rebuild also clears the model's sensor type to 0. When the model reports a new
 * sensor type, the view model announces SelectedSensorType again and picks the matching
 * resistance input range. Dispose detaches it from the model's two events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Hart.MptSpecific;
using Hart.Universal.Extensions;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class SensorTypeViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly MptModel _mptModel;


        public SensorTypeViewModel(MptModel mptModel)
        {
            _mptModel = mptModel;
            SetSensors();
            _mptModel.SelectedInputTypeChanged += MptModelOnSelectedInputTypeChanged;
            _mptModel.SelectedSensorTypeChanged += MptModelOnSelectedSensorTypeChanged;
        }

        private void MptModelOnSelectedSensorTypeChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(SelectedSensorType));
            // Pt200, Pt500, code 148 (Pt500 GOST) and Pt1000 take the 2200 Ohm range whatever the
            // input type. Other resistance sensors take 400 Ohm, and for a voltage input the range
            // is left as it is. For example, Pt200 gives 2200 Ohm and returns before the
            // resistance check runs.
            if (_mptModel.SensorType == SensorTypes.PT200_3850 ||
                _mptModel.SensorType == SensorTypes.PT500_3850 ||
                (int)_mptModel.SensorType == 148 ||
                _mptModel.SensorType == SensorTypes.PT1000_3850)
            {
                _mptModel.InputRange = InputRanges._2200_Ohm;
                return;
            }

            if (_mptModel.SelectedInputType == AppResources.Resistance)
            {
                _mptModel.InputRange = InputRanges._400_Ohm;
            }
        }

        private void MptModelOnSelectedInputTypeChanged(object sender, EventArgs eventArgs)
        {
            SetSensors();
        }

        private string[] _sensors;

        private void SetSensors()
        {
            // Both lists start with None (no linearisation) and end with code 1; these two entries are described
            // through AppResources.ResourceManager and the rest use the plain description. The
            // input type is compared as a localized string, and for any other value the previous
            // list stays.
            if (_mptModel.SelectedInputType == AppResources.Resistance)
            {
                _sensors = new[]
                {
                    SensorTypes.None.GetDescription(AppResources.ResourceManager),
                    ((SensorTypes)100).GetDescription(),
                    ((SensorTypes)106).GetDescription(),
                    ((SensorTypes)145).GetDescription(),
                    ((SensorTypes)101).GetDescription(),
                    ((SensorTypes)107).GetDescription(),
                    ((SensorTypes)146).GetDescription(),
                    ((SensorTypes)240).GetDescription(),
                    ((SensorTypes)102).GetDescription(),
                    ((SensorTypes)108).GetDescription(),
                    ((SensorTypes)147).GetDescription(),
                    SensorTypes.PT200_3850.GetDescription(),
                    SensorTypes.PT500_3850.GetDescription(),
                    ((SensorTypes)148).GetDescription(),
                    SensorTypes.PT1000_3850.GetDescription(),
                    ((SensorTypes)150).GetDescription(),
                    ((SensorTypes)153).GetDescription(),
                    ((SensorTypes)242).GetDescription(),
                    ((SensorTypes)151).GetDescription(),
                    ((SensorTypes)154).GetDescription(),
                    ((SensorTypes)241).GetDescription(),
                    ((SensorTypes)155).GetDescription(),
                    ((SensorTypes)1).GetDescription(AppResources.ResourceManager)
                };
            }
            else if (_mptModel.SelectedInputType == AppResources.Voltage)
            {
                _sensors = new[]
                {
                    SensorTypes.None.GetDescription(AppResources.ResourceManager),
                    ((SensorTypes)128).GetDescription(),
                    ((SensorTypes)131).GetDescription(),
                    ((SensorTypes)133).GetDescription(),
                    ((SensorTypes)134).GetDescription(),
                    ((SensorTypes)165).GetDescription(),
                    ((SensorTypes)135).GetDescription(),
                    ((SensorTypes)136).GetDescription(),
                    ((SensorTypes)137).GetDescription(),
                    ((SensorTypes)138).GetDescription(),
                    ((SensorTypes)1).GetDescription(AppResources.ResourceManager)
                };
            }
            // This runs whatever the input type, so after every rebuild the model's sensor type is
            // 0. A selection from the previous list is never carried over.
            _mptModel.SensorType = 0;
            // The change is raised here rather than in the input-type handler, so the call in the
            // constructor also announces the list, harmlessly, since there are no subscribers yet.
            OnPropertyChanged(nameof(Sensors));
        }

        public string SelectedSensorType
        {
            get
            {
                return _mptModel.SensorType.GetDescription(AppResources.ResourceManager);
            }
            set
            {
                // Parses the shown description back into a SensorTypes value through the resource
                // manager, so each string in Sensors has to round-trip to the code it was made
                // from.
                _mptModel.SensorType = value.Parse<SensorTypes>(true, AppResources.ResourceManager);
            }
        }

        public IEnumerable<string> Sensors => _sensors;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            _mptModel.SelectedInputTypeChanged -= MptModelOnSelectedInputTypeChanged;
            _mptModel.SelectedSensorTypeChanged -= MptModelOnSelectedSensorTypeChanged;
        }
    }
}
