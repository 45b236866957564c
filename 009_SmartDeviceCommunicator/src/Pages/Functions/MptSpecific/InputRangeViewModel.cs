/*
 * Offers the input ranges of the selected input type, resistance or voltage, and keeps the choice
 * in the MptModel. A new input type whose list lacks the current range moves the model to the
 * first range of the new list.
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
    public class InputRangeViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly MptModel _mptModel;
        /// <summary>
        /// Never empty: two ranges for resistance and four for voltage, so _ranges[0] always
        /// exists.
        /// </summary>
        private InputRanges[] _ranges;

        public InputRangeViewModel(MptModel mptModel)
        {
            _mptModel = mptModel;
            // Built before subscribing, so the list exists for the first binding.
            SetRanges();
            _mptModel.SelectedInputTypeChanged += MptModelOnSelectedInputTypeChanged;
            _mptModel.InputRangeChanged += MptModelOnInputRangeChanged;
        }

        private void MptModelOnInputRangeChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(SelectedInputRange));
        }

        /// <summary>
        /// The list is rebuilt and announced before the range is checked, so the picker already
        /// holds the new texts when the range moves.
        /// </summary>
        private void MptModelOnSelectedInputTypeChanged(object sender, EventArgs eventArgs)
        {
            SetRanges();
            OnPropertyChanged(nameof(InputRanges));
            // For example, switching from resistance with _400_Ohm to voltage finds _400_Ohm
            // missing, so the range becomes _100_mV.
            if (!_ranges.Contains(_mptModel.InputRange))
            {
                // Setting the model raises InputRangeChanged, which announces SelectedInputRange.
                _mptModel.InputRange = _ranges[0];
            }
        }

        private void SetRanges()
        {
            // The choice follows MptModel.IsResistance, which compares the selected input type
            // text.
            _ranges = _mptModel.IsResistance
                ? new[] { Hart.MptSpecific.InputRanges._400_Ohm, Hart.MptSpecific.InputRanges._2200_Ohm }
                : new[] { Hart.MptSpecific.InputRanges._100_mV, Hart.MptSpecific.InputRanges._1_V, Hart.MptSpecific.InputRanges._zero_100mV, Hart.MptSpecific.InputRanges._zero_1V };
        }

        /// <summary>
        /// Texts come from [Description] or the member name with no resources, matching the Parse
        /// call in the setter.
        /// </summary>
        public IEnumerable<string> InputRanges => _ranges.Select(r => r.GetDescription()).ToArray();

        public string SelectedInputRange
        {
            get => _mptModel.InputRange.GetDescription();
            set
            {
                if (value != null)
                {
                    // Parsed without a resource manager, case-sensitive; a null is ignored.
                    _mptModel.InputRange = value.Parse<Hart.MptSpecific.InputRanges>();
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
            _mptModel.InputRangeChanged -= MptModelOnInputRangeChanged;
        }
    }
}
