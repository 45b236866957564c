/*
 * Edits a device's transfer function and ranges through two pickers and five entries.
 * GetReadCommands builds Command129 and Command130 and keeps them. ReadEnds then copies their
 * values into the controls, mapping unit and transfer function to picker indices with the two
 * switch methods. GetWriteCommands builds fresh commands from the controls, with the two
 * dictionaries turning picker indices back into enum values. WriteEnds shows the values those
 * commands carry, and since all four methods share the command fields, a write with a picker left
 * at -1 needs an earlier read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Hart.DalnoRix.Commands;
using Hart.DalnoRix.DataTypes;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public class TransferFunctionController
    {
        /// <summary>
        /// Hold the last built read or write commands; ReadEnds and WriteEnds both take their
        /// values from these fields.
        /// </summary>
        private Command129 _command129;
        private Command130 _command130;

        private readonly Picker _tagPicker;
        private readonly Entry _pvtTransferEntry;
        private readonly Entry _lowerRangeEntry;
        private readonly Entry _upperRangeEntry;
        private readonly Picker _transferUnitsPicker;

        private readonly Entry _pvtLowerRangeEntry;
        private readonly Entry _pvtUpperRangeEntry;

        /// <summary>
        /// Maps picker index to unit. The keys skip 11, matching GetSelectedIndex, which returns 12
        /// for gcm2. An index with no key makes the lookup in GetWriteCommands throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, PressureUnit> _tagIndexToEnum = new Dictionary<int, PressureUnit>
        {
            { 0, PressureUnit.Pa },
            { 1, PressureUnit.kPa },
            { 2, PressureUnit.mbar },
            { 3, PressureUnit.bar },
            { 4, PressureUnit.inh2o},
            { 5, PressureUnit.inhg },
            { 6, PressureUnit.ftH2O },
            { 7, PressureUnit.mmH2O },
            { 8, PressureUnit.mmhg },
            { 9, PressureUnit.psi },
            { 10, PressureUnit.Torr },
            { 12, PressureUnit.gcm2 },
        };

        /// <summary>
        /// Maps picker index to transfer function for indices 0 to 10; GetTransferSelectedIndex is
        /// its inverse, e.g. Sqrt3_2 is 5.
        /// </summary>
        private readonly Dictionary<int, TransferFunction> _transferFunctionsIndex = new Dictionary<int, TransferFunction>
        {
            {0, TransferFunction.Table6},
            {1, TransferFunction.Profile1},
            {2, TransferFunction.Profile2},
            {3, TransferFunction.Sqrt0},
            {4, TransferFunction.Sqrt1},
            {5, TransferFunction.Sqrt3_2},
            {6, TransferFunction.Sqrt2},
            {7, TransferFunction.Sqrt5_2},
            {8, TransferFunction.Sqrt3},
            {9, TransferFunction.Sqrt7_2},
            {10, TransferFunction.Sqrt4},
        };

        /// <summary>
        /// Two rows carry the TransferFunction label: the first holds the picker and the fifth the
        /// text entry _pvtTransferEntry.
        /// </summary>
        public View View()
        {
            return
                FormsHelper.CreateGrid(
                        new[]
                        {
                            new System.Tuple<string, View>(AppResources.TransferFunction + @":", _transferUnitsPicker),
                            new System.Tuple<string, View>(AppResources.Tag + @":", _tagPicker),
                            new System.Tuple<string, View>(AppResources.LowerRange + @":", _lowerRangeEntry),
                            new System.Tuple<string, View>(AppResources.UpperRange + @":", _upperRangeEntry),
                            new System.Tuple<string, View>(AppResources.TransferFunction + @":", _pvtTransferEntry),
                            new System.Tuple<string, View>(AppResources.UsersLowerRange+ @":", _pvtLowerRangeEntry),
                            new System.Tuple<string, View>(AppResources.UsersUpperRange + @":", _pvtUpperRangeEntry),
                        },
                        false);
        }

        /// <summary>
        /// True only when every validator on the four range entries reports valid; the two pickers
        /// and _pvtTransferEntry are not checked.
        /// </summary>
        public bool IsValid()
        {
            return _lowerRangeEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid)
                && _upperRangeEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid)
                && _pvtLowerRangeEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid)
                && _pvtUpperRangeEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid);
        }

        public ICommand[] GetReadCommands(IModem modem, Device device)
        {
            // Replaces the stored commands, so ReadEnds shows the responses to this read.
            _command129 = new Command129(device);
            _command130 = new Command130(device);
            return new ICommand[]
            {
                new HartLongCommandTransaction(modem, _command129, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _command130, AppSettings.PrimaryMaster)
            };
        }

        /// <summary>
        /// Fresh commands are built and stored, so WriteEnds shows the values held by the write
        /// commands. A selected index of -1 keeps the value last read from the device.
        /// </summary>
        public ICommand[] GetWriteCommands(IModem modem, Device device)
        {
            // Example: tag index 3 gives PressureUnit.bar. At -1, nothing is selected and the unit
            // from _command130 is kept, which needs an earlier read or write.
            var unit = _tagPicker.SelectedIndex == -1 ? _command130.Units : _tagIndexToEnum[_tagPicker.SelectedIndex];
            // Index 6 gives Sqrt2; at -1 the transfer function stored in _command129 is kept.
            var transfer = _transferUnitsPicker.SelectedIndex == -1 ? _command129.Prog : _transferFunctionsIndex[_transferUnitsPicker.SelectedIndex];
            // float.Parse throws FormatException on text that the validators reject, so IsValid
            // should hold before this runs.
            _command129 = new Command129(
                            device,
                            unit,
                            float.Parse(_lowerRangeEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture),
                            float.Parse(_upperRangeEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture),
                            transfer,
                            float.Parse(_pvtLowerRangeEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture),
                            float.Parse(_pvtUpperRangeEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture));
            // Command130 gets the same lower and upper range and the same unit as Command129, so
            // both commands describe the same span.
            _command130 = new Command130(
                            device,
                            float.Parse(_lowerRangeEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture),
                            float.Parse(_upperRangeEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture),
                            unit);
            return
                new ICommand[]
                {
                    new HartLongCommandTransaction(
                        modem,
                        _command129,
                        AppSettings.PrimaryMaster),
                    new HartLongCommandTransaction(
                        modem,
                        _command130,
                        AppSettings.PrimaryMaster)
                };
        }

        public void ReadEnds()
        {
            // Posts the updates to the UI thread, where Xamarin.Forms controls must be changed.
            // Values get three decimals, e.g. 2.5 shows as 2.500. A unit or transfer function
            // outside the maps gives index -1, leaving its picker unselected, and the next write
            // then keeps the read value.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _pvtTransferEntry.Text = _command130.Prog.ToString("F3");
                _lowerRangeEntry.Text = _command130.LowerRange.ToString("F3");
                _upperRangeEntry.Text = _command130.UpperRange.ToString("F3");
                _pvtLowerRangeEntry.Text = _command129.PressureLow.ToString("F3");
                _pvtUpperRangeEntry.Text = _command129.PressureHigh.ToString("F3");
                _tagPicker.SelectedIndex = GetSelectedIndex(_command130.Units);
                _transferUnitsPicker.SelectedIndex = GetTransferSelectedIndex(_command129.Prog);
            });
        }

        /// <summary>
        /// The fields hold the write commands, so this shows the values just written.
        /// </summary>
        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _pvtTransferEntry.Text = _command130.Prog.ToString("F3");
                _lowerRangeEntry.Text = _command130.LowerRange.ToString("F3");
                _upperRangeEntry.Text = _command130.UpperRange.ToString("F3");
                _tagPicker.SelectedIndex = GetSelectedIndex(_command130.Units);

                _pvtLowerRangeEntry.Text = _command129.PressureLow.ToString("F3");
                _pvtUpperRangeEntry.Text = _command129.PressureHigh.ToString("F3");
                _transferUnitsPicker.SelectedIndex = GetTransferSelectedIndex(_command129.Prog);
            });
        }

        /// <summary>
        /// Inverse of _tagIndexToEnum. Any other unit gives -1, which clears the picker selection
        /// and makes GetWriteCommands keep the unit from _command130.
        /// </summary>
        private int GetSelectedIndex(PressureUnit unit)
        {
            switch (unit)
            {
                case PressureUnit.Pa:
                    return 0;
                case PressureUnit.kPa:
                    return 1;
                case PressureUnit.mbar:
                    return 2;
                case PressureUnit.bar:
                    return 3;
                case PressureUnit.inh2o:
                    return 4;
                case PressureUnit.inhg:
                    return 5;
                case PressureUnit.ftH2O:
                    return 6;
                case PressureUnit.mmH2O:
                    return 7;
                case PressureUnit.mmhg:
                    return 8;
                case PressureUnit.psi:
                    return 9;
                case PressureUnit.Torr:
                    return 10;
                case PressureUnit.gcm2:
                    return 12;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Inverse of _transferFunctionsIndex. Any other value gives -1, which GetWriteCommands
        /// treats as keeping the transfer function from _command129.
        /// </summary>
        private int GetTransferSelectedIndex(TransferFunction unit)
        {
            switch (unit)
            {
                case TransferFunction.Table6:
                    return 0;
                case TransferFunction.Profile1:
                    return 1;
                case TransferFunction.Profile2:
                    return 2;
                case TransferFunction.Sqrt0:
                    return 3;
                case TransferFunction.Sqrt1:
                    return 4;
                case TransferFunction.Sqrt3_2:
                    return 5;
                case TransferFunction.Sqrt2:
                    return 6;
                case TransferFunction.Sqrt5_2:
                    return 7;
                case TransferFunction.Sqrt3:
                    return 8;
                case TransferFunction.Sqrt7_2:
                    return 9;
                case TransferFunction.Sqrt4:
                    return 10;
                default:
                    return -1;
            }
        }
    }
}
