/*
 * Offers the measure types (one channel, difference, average, minimum or maximum) and keeps the
 * choice in the MptModel; the view shows a code through MeasureTypesConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Hart.MptSpecific;
using Hart.Universal.Extensions;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class MeasureTypeViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly MptModel _mptModel;

        public MeasureTypeViewModel(MptModel mptModel)
        {
            _mptModel = mptModel;
            _mptModel.MeasureTypeChanged += MptModelOnMeasureTypeChanged;
        }

        private void MptModelOnMeasureTypeChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(MeasureType));
        }

        /// <summary>
        /// Every member of MeasureTypeCodes, in the order Enum.GetValues returns them, shown by
        /// [Description] or member name without resources.
        /// </summary>
        public IEnumerable<string> MeasureTypes => System.Enum.GetValues(typeof(MeasureTypeCodes)).Cast<MeasureTypeCodes>().Select(m => m.GetDescription()).ToArray();

        /// <summary>
        /// Exposed as the enum value, not as text, so there is no parse step.
        /// </summary>
        public MeasureTypeCodes MeasureType
        {
            get => _mptModel.MeasureType;
            // Each set raises MeasureTypeChanged, even with an unchanged value, and that announces
            // MeasureType back.
            set => _mptModel.MeasureType = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor; without this the model's event holds
            // this view model.
            _mptModel.MeasureTypeChanged -= MptModelOnMeasureTypeChanged;
        }
    }
}
