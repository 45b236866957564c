/*
 * Builds the form for one device variable and moves its settings between that form and an Msp1
 * device through HART command transactions. View must be called first to build the grid. The read
 * and write methods are iterators, so each command is created and stored in a field only as the
 * caller enumerates the sequence. ReadEnds or WriteEnds then queue a copy of values from those
 * stored commands back into the controls on the main thread, skipping any command that was never
 * created. IsValid checks the validators on the four numeric entries before a write.
 */
namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Hart.Universal.Extensions;
    using Hart.Msp1Specific;
    using Hart.Msp1Specific.Commands;
    using Hart.Universal;
    using Hart.Universal.Commands;
    using Hart.Universal.Tables;
    using Command = Hart.CommandTransaction.ICommand;
    using Modem = Hart.CommandTransaction.IModem;
    using UnitCodes = Hart.Universal.Tables.UnitCodes;
    using DeviceVariableCodes = Hart.Msp1Specific.DeviceVariableCodes;

    /// <summary>
    /// Screen controller for one device variable: unit, damping and user alarm limits, plus the
    /// operation (PC1 - PC2 or PC2 - PC1) for the differential pressure only.
    /// </summary>
    public class DeviceVariableConfigurationController
    {
        private readonly Xamarin.Forms.Entry _alarmHysteresisEntry;
        private readonly Xamarin.Forms.Switch _alarmEnabledSwitch;
        private readonly Xamarin.Forms.Entry _alarmLowerLimitEntry;
        private readonly Xamarin.Forms.Entry _alarmUpperLimitEntry;
        /// <summary>
        /// Chooses which variable the commands address. Only CisnienieRoznicowe gets the operation
        /// row and Command139/Command140.
        /// </summary>
        private readonly DeviceVariableCodes _deviceVariableCode;
        private readonly Xamarin.Forms.Entry _dampingEntry;
        private readonly Xamarin.Forms.Picker _operationPicker;
        private readonly Xamarin.Forms.Picker _unitsPicker;
        private readonly Xamarin.Forms.Picker _pressUnitsPicker;
        private readonly Xamarin.Forms.Picker _tempUnitsPicker;
        /// <summary>
        /// Last commands built by the read and write iterators, read back by ReadEnds and
        /// WriteEnds. Each stays null until its sequence has been enumerated.
        /// </summary>
        private Command139 _command139;
        private Command140 _command140;
        private Command53 _command53;
        private Command54 _command54;
        private Command55 _command55;
        private Command128 _command128;
        private Command129 _command129;
        /// <summary>
        /// Set by View. HideAlarmParameters walks its children, and ReadEnds and WriteEnds can
        /// trigger that through the switch, so View has to run before any of them.
        /// </summary>
        private Xamarin.Forms.Grid _grid;

        public DeviceVariableConfigurationController(DeviceVariableCodes deviceVariableCode, bool usePressureUnits = true)
        {
            // Item 0 is PC1 - PC2 and item 1 is PC2 - PC1. GetWriteCommands and the Dv0Sub casts
            // in ReadEnds and WriteEnds rely on this order.
            _operationPicker = new Xamarin.Forms.Picker
            {
                Items = {"PC1 - PC2", "PC2 - PC1"}, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
            };

            // Items hold unit descriptions rather than codes. GetWriteCommands parses the selected
            // text back into a UnitCodes, and ReadEnds and WriteEnds select by description. This
            // list has 18 pressure units; the temperature list below has 4.
            _pressUnitsPicker = new Xamarin.Forms.Picker
            {
                Items = {UnitCodes.Pa.GetDescription(), UnitCodes.kPa.GetDescription(), UnitCodes.MPa.GetDescription(), UnitCodes.InH2O.GetDescription(), UnitCodes.InHg.GetDescription(),
                    UnitCodes.FtH2O.GetDescription(), UnitCodes.m_H2O_4_degrees_C.GetDescription(), UnitCodes.mm_H2O_4_degrees_C.GetDescription(), UnitCodes.in_H2O_4_degrees_C.GetDescription(), UnitCodes.mmH2O.GetDescription(),
                    UnitCodes.mmHg.GetDescription(), UnitCodes.psi.GetDescription(), UnitCodes.bar.GetDescription(), UnitCodes.mbar.GetDescription(), UnitCodes.g_SqCm.GetDescription(),
                    UnitCodes.kg_SqCm.GetDescription(), UnitCodes.ATM.GetDescription(), UnitCodes.torr.GetDescription()
                }, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
            };

            _tempUnitsPicker = new Xamarin.Forms.Picker
            {
                Items = {UnitCodes.Celsius.GetDescription(), UnitCodes.Fahrenheit.GetDescription(), UnitCodes.Rankine.GetDescription(), UnitCodes.Kelvin.GetDescription()}
                , VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
            };

            _dampingEntry = CraeteFloatTextBox();
            _alarmEnabledSwitch = new Xamarin.Forms.Switch {VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand};
            _alarmLowerLimitEntry = CraeteFloatTextBox();
            _alarmUpperLimitEntry = CraeteFloatTextBox();
            _alarmHysteresisEntry = CraeteFloatTextBox();

            _deviceVariableCode = deviceVariableCode;
            // Both pickers are built, but only the one picked here is placed in the grid and read
            // for writes.
            _unitsPicker = usePressureUnits ? _pressUnitsPicker : _tempUnitsPicker;
            // Each change of the switch re-runs HideAlarmParameters, including the changes
            // ReadEnds and WriteEnds make when they set IsToggled.
            _alarmEnabledSwitch.Toggled += (sender, args) => { HideAlarmParameters(); };
        }

        public Xamarin.Forms.View View()
        {
            var firstPart = new[] {new System.Tuple<string, Xamarin.Forms.View>("Operation:", _operationPicker)};

            var secondPart = new[]
            {
                new System.Tuple<string, Xamarin.Forms.View>(AppResources.Unit ?? "", _unitsPicker), new System.Tuple<string, Xamarin.Forms.View>(AppResources.Damping ?? "", _dampingEntry), new System.Tuple<string, Xamarin.Forms.View>(AppResources.AlarmEnabled ?? "", _alarmEnabledSwitch), new System.Tuple<string, Xamarin.Forms.View>(AppResources.LowerLimit ?? "", _alarmLowerLimitEntry), new System.Tuple<string, Xamarin.Forms.View>(AppResources.UpperLimit ?? "", _alarmUpperLimitEntry), new System.Tuple<string, Xamarin.Forms.View>(AppResources.Hysteresis ?? "", _alarmHysteresisEntry)
            };

            // The differential pressure gets one extra "Operation" row in front, so its grid has more
            // children than the others.
            _grid = _deviceVariableCode == DeviceVariableCodes.CisnienieRoznicowe ? SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreateGrid(firstPart.Concat(secondPart).ToArray()) : SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreateGrid(secondPart);
            // Applies the switch's current state to the alarm rows at once, since the grid is new
            // and Toggled only fires on later changes.
            HideAlarmParameters();

            return _grid;
        }

        /// <summary>
        /// Shows or hides the last six children of _grid to match the alarm switch. Which controls
        /// these are depends on how FormsHelper.CreateGrid adds the rows. Because the extra
        /// operation row sits at the front, counting from the end picks the same rows for every
        /// variable.
        /// </summary>
        private void HideAlarmParameters()
        {
            foreach (var elem in _grid.Children.Reverse().Take(6))
            {
                elem.IsVisible = _alarmEnabledSwitch.IsToggled;
            }
        }

        /// <summary>
        /// True when every IValidatorBehavior on the damping and three alarm entries reports valid.
        /// An entry with no such behavior counts as valid, and the pickers are not checked.
        /// </summary>
        public bool IsValid()
        {
            return new[] {_dampingEntry, _alarmLowerLimitEntry, _alarmUpperLimitEntry, _alarmHysteresisEntry}
                .All(e => e.Behaviors.OfType<SmartDeviceCommunicator.Pages.Functions.Identification.IValidatorBehavior>().All(b => b.IsValid));
        }

        /// <summary>
        /// Wraps each command from the device-level overload in a HartLongCommandTransaction for
        /// the given modem, addressed as AppSettings.PrimaryMaster. Select is lazy, so the commands
        /// and their fields are created only as the result is enumerated.
        /// </summary>
        public IEnumerable<Command> GetReadCommands(Modem modem, Hart.Universal.Device uniDev)
        {
            var device = new Hart.Msp1Specific.Device(uniDev);
            return GetReadCommands(device).Select(c => new Hart.Universal.CommandTransactions.HartLongCommandTransaction(modem, c, AppSettings.PrimaryMaster));
        }

        /// <summary>
        /// The differential pressure reads Command140 first; every variable then reads Command54 (unit,
        /// damping) and Command129 (alarm limits). The commands are kept in fields for ReadEnds.
        /// </summary>
        public IEnumerable<HartCommand> GetReadCommands(Hart.Msp1Specific.Device device)
        {
            if (_deviceVariableCode == DeviceVariableCodes.CisnienieRoznicowe)
            {
                _command140 = new Command140(device);
                yield return _command140;
            }

            _command54 = new Command54(device, _deviceVariableCode);
            yield return _command54;

            _command129 = new Command129(device, _deviceVariableCode);
            yield return _command129;
        }

        public IEnumerable<Command> GetWriteCommands(Modem modem, Hart.Universal.Device uniDev)
        {
            var device = new Hart.Msp1Specific.Device(uniDev);
            return GetWriteCommands(device).Select(c => new Hart.Universal.CommandTransactions.HartLongCommandTransaction(modem, c, AppSettings.PrimaryMaster));
        }

        /// <summary>
        /// Yields, in order, Command139 for the operation (differential pressure only), Command53
        /// for the unit, Command55 for the damping and Command128 for the alarm settings. Each is
        /// kept in a field for WriteEnds.
        /// </summary>
        public IEnumerable<HartCommand> GetWriteCommands(Hart.Msp1Specific.Device device)
        {
            if (_deviceVariableCode == DeviceVariableCodes.CisnienieRoznicowe)
            {
                // Index 0 writes Pt1MinusPt2, and any other index, including -1 when nothing is
                // selected, writes Pt2MinusPt1.
                var code = _operationPicker.SelectedIndex == 0 ? Dv0Sub.Pt1MinusPt2 : Dv0Sub.Pt2MinusPt1;
                _command139 = new Command139(device, code);
                yield return _command139;
            }

            // The same parsed unit also goes into Command128, so that command carries the unit
            // chosen here as well.
            var unit = ((string) _unitsPicker.SelectedItem).Parse<UnitCodes>();
            _command53 = new Command53(device, _deviceVariableCode, unit);
            yield return _command53;

            // float.Parse throws on empty or non-numeric text, which IsValid rules out first.
            var damping = GetFloatTextBoxValue(_dampingEntry);
            _command55 = new Command55(device, _deviceVariableCode, damping);
            yield return _command55;

            // The switch state becomes the On/Off flag. The three values below are read from the
            // entries whether or not the rows are visible.
            var userAlarm = _alarmEnabledSwitch.IsToggled ? UserAlarmFlags.On : UserAlarmFlags.Off;
            var userUpperLimit = GetFloatTextBoxValue(_alarmUpperLimitEntry);
            var userLowerLimit = GetFloatTextBoxValue(_alarmLowerLimitEntry);
            var hysteresis = GetFloatTextBoxValue(_alarmHysteresisEntry);
            _command128 = new Command128(device, _deviceVariableCode, userAlarm, unit, userUpperLimit, userLowerLimit, hysteresis);
            yield return _command128;
        }

        /// <summary>
        /// Queues the copy onto the main thread, where Xamarin.Forms controls are updated. Each
        /// block runs only if its read command was created.
        /// </summary>
        public void ReadEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                if (_deviceVariableCode == DeviceVariableCodes.CisnienieRoznicowe && _command140 != null)
                {
                    // Casts the read Dv0Sub to a picker index, matching the item order set in the
                    // constructor.
                    _operationPicker.SelectedIndex = (int) _command140.Dv0Sub;
                }

                if (_command54 != null)
                {
                    // The unit shown is the one Command54 reports as
                    // DeviceVariableLimitsMinimumSpanUnitsCode, selected by its description.
                    _unitsPicker.SelectedItem = _command54.DeviceVariableLimitsMinimumSpanUnitsCode.GetDescription();
                    // Damping is shown in full, so a later write sends the same value back.
                    _dampingEntry.Text = _command54.DeviceVariableDampingValue.ToString("R", CultureInfo.InvariantCulture);
                }

                if (_command129 != null)
                {
                    _alarmEnabledSwitch.IsToggled = _command129.UserAlarm == UserAlarmFlags.On;
                    // Setting IsToggled above re-runs HideAlarmParameters when the state changes,
                    // so the limit rows are shown or hidden as their text is filled.
                    _alarmLowerLimitEntry.Text = _command129.UserLowerLimit.ToString(CultureInfo.InvariantCulture);
                    _alarmUpperLimitEntry.Text = _command129.UserUpperLimit.ToString(CultureInfo.InvariantCulture);
                    _alarmHysteresisEntry.Text = _command129.Hysteresis.ToString(CultureInfo.InvariantCulture);
                }
            });
        }

        /// <summary>
        /// Shows the values held by the write commands rather than leaving the typed text, so the
        /// form reflects exactly what was sent. Each block is skipped if its command was not
        /// created.
        /// </summary>
        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                if (_deviceVariableCode == DeviceVariableCodes.CisnienieRoznicowe && _command139 != null)
                {
                    _operationPicker.SelectedIndex = (int) _command139.Dv0Sub;
                }

                if (_command53 != null)
                {
                    _unitsPicker.SelectedItem = _command53.Unit.GetDescription();
                }

                if (_command55 != null)
                {
                    _dampingEntry.Text = _command55.Damping.ToString("R", CultureInfo.InvariantCulture);
                }

                if (_command128 != null)
                {
                    _alarmEnabledSwitch.IsToggled = _command128.UserAlarm == UserAlarmFlags.On;
                    _alarmLowerLimitEntry.Text = _command128.UserLowerLimit.ToString(CultureInfo.InvariantCulture);
                    _alarmUpperLimitEntry.Text = _command128.UserUpperLimit.ToString(CultureInfo.InvariantCulture);
                    _alarmHysteresisEntry.Text = _command128.Hysteresis.ToString(CultureInfo.InvariantCulture);
                }
            });
        }

        /// <summary>
        /// Creates a numeric entry whose validator accepts text that float.TryParse reads, after
        /// ToInvariant, with NumberStyles.Number and the invariant culture. That style allows
        /// signs, a decimal point and thousands separators but no exponent, so "1e3" fails; empty
        /// text fails too.
        /// </summary>
        private static NumericTextBox CraeteFloatTextBox()
        {
            var entry = new NumericTextBox
            {
                Text = string.Empty, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand, Keyboard = Xamarin.Forms.Keyboard.Numeric
            };

            entry.Behaviors.Add(new SmartDeviceCommunicator.Pages.Functions.Identification.CustomValidationBehavior(s => float.TryParse(s.ToInvariant(), System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out _)));
            return entry;
        }

        /// <summary>
        /// Uses the same ToInvariant conversion, style and culture as the validator, so any text
        /// that validator accepted parses to the float it checked.
        /// </summary>
        private static float GetFloatTextBoxValue(Xamarin.Forms.Entry entry)
        {
            return float.Parse(entry.Text.ToInvariant(), System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
