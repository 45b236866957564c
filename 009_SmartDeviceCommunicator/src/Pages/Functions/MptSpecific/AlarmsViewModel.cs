/*
 * Exposes the alarms model to data binding: NAMUR mode, the alarm current shown by its localized
 * name, and the custom alarm current as text. A read or write in the model refreshes every value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Hart.Universal.Extensions;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class AlarmsViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The four currents offered, in picker order.
        /// </summary>
        private static readonly MyAnalogOutputMode[] Currents =
        {
            MyAnalogOutputMode.ALARM_CURRENT_LOW, MyAnalogOutputMode.ALARM_CURRENT_HI,
            MyAnalogOutputMode.ALARM_CURRENT_CUSTOM, MyAnalogOutputMode.ALARM_CURRENT_LAST_VALUE
        };

        private readonly AlarmsModel _model;

        public AlarmsViewModel(AlarmsModel model)
        {
            _model = model;
            // Dispose must be called to unsubscribe from the model.
            _model.ModelChanged += ModelOnModelChanged;
        }

        private void ModelOnModelChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(Namur));
            OnPropertyChanged(nameof(SelectedAlarmCurrent));
            OnPropertyChanged(nameof(CustomCurrent));
        }

        /// <summary>
        /// Built with the same resource manager that the setter parses with, so each listed text
        /// parses back to its member.
        /// </summary>
        public IEnumerable<string> AlarmCurrents => Currents.Select(c => c.GetDescription(AppResources.ResourceManager)).ToArray();

        public string SelectedAlarmCurrent
        {
            // A mode outside the four listed currents still gets a text, but one that is not in
            // the list.
            get => _model.AlarmCurrent.GetDescription(AppResources.ResourceManager);
            set
            {
                // A null is ignored and the model keeps its current choice.
                if (value != null)
                {
                    // Matching is ordinal and case-sensitive; a text matching no description or
                    // name makes Enum.Parse throw.
                    _model.AlarmCurrent = value.Parse<MyAnalogOutputMode>(false, AppResources.ResourceManager);
                }
            }
        }

        public bool Namur { get => _model.Namur; set => _model.Namur = value; }

        public string CustomCurrent { get => _model.CustomCurrent; set => _model.CustomCurrent = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor.
            _model.ModelChanged -= ModelOnModelChanged;
        }
    }
}
