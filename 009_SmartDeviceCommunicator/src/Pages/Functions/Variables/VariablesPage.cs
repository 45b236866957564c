/*
 * Reads a HART device's dynamic variables, loop current, percent of range, sensor limits and range
 * and damping settings, shows them in a Xamarin.Forms table, and writes damping, units and range
 * back. GetReadCommands creates the command objects and keeps them in fields. After the
 * transactions run, ReadCommandsDone calls OnAppearing, which copies each command's result into
 * labels and entries as invariant text with three decimals. The units picker converts the shown
 * limits and range entries to the chosen unit and records that unit in _currentUnitsCode, which
 * the range validators also use. GetWriteCommands expects IsValid to have passed, then re-reads
 * through the same command objects so that WriteCommandsDone can refresh the view.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Hart.Universal.Extensions;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Commands;
using Hart.Universal.Tables;
using SmartDeviceCommunicator.Pages.Base;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Xamarin.Forms;
using ValueWithUnitLib;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.Variables
{
    /// <summary>
    /// Page model whose state lives in the control fields and the four command fields. OnAppearing
    /// and the units picker handler both rewrite the same labels and entries, so changes to the
    /// text format must be kept in step with the parsing in the validators and the conversion.
    /// </summary>
    public class VariablesPage : BaseModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Used only by the two button handlers to push follow-up pages.
        /// </summary>
        private readonly INavigation _navigation;
        /// <summary>
        /// Called with the current Modem and HartDevice on each click, so each click pushes a newly
        /// built page.
        /// </summary>
        private readonly Func<IModem, Device, ExternalVariablePage> _externalVariablesPageFact;
        private readonly Func<IModem, Device, CommonPracticeFunctionsPage> _commonPracticeFunctionsPageFact;

        /// <summary>
        /// Three fixed decimals, always formatted with the invariant culture, so 12.3456f becomes
        /// "12.346" and the text parses back with float.TryParse using the invariant culture.
        /// </summary>
        private const string Format = "F3";
        /// <summary>
        /// Passed as the precision argument to Comparer.IsGreater and IsLess, matching the three
        /// decimals that Format shows.
        /// </summary>
        private const int DecimalPoint = 3;

        //Process variable
        private readonly Label _pvValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _pvUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
        private readonly Label _svValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _svUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
        private readonly Label _tvValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _tvUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
        private readonly Label _fvValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _fvUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };

        /// <summary>
        /// These two labels have no unit label field; GetView adds the fixed texts "mA" and "%"
        /// next to them.
        /// </summary>
        private readonly Label _currentValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _porValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

        /// <summary>
        /// Opens the page built by _externalVariablesPageFact.
        /// </summary>
        private readonly Button _variablesPageButton = new Button
        {
            Text = AppResources.OpenVariablesPage,
            VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand
        };

        /// <summary>
        /// Opens the page built by _commonPracticeFunctionsPageFact.
        /// </summary>
        private readonly Button _functionsPageButton = new Button
        {
            Text = AppResources.Open,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        //Processed variables
        private readonly Picker _unitsPicker = new Picker
        {
            Items =
            {
                UnitCodes.Pa.GetDescription(),
                UnitCodes.kPa.GetDescription(),
                UnitCodes.MPa.GetDescription(),
                UnitCodes.InH2O.GetDescription(),
                UnitCodes.InHg.GetDescription(),
                UnitCodes.FtH2O.GetDescription(),
                UnitCodes.mm_H2O_4_degrees_C.GetDescription(),
                UnitCodes.in_H2O_4_degrees_C.GetDescription(),
                UnitCodes.mmH2O.GetDescription(),
                UnitCodes.mmHg.GetDescription(),
                UnitCodes.psi.GetDescription(),
                UnitCodes.bar.GetDescription(),
                UnitCodes.mbar.GetDescription(),
                UnitCodes.g_SqCm.GetDescription(),
                UnitCodes.kg_SqCm.GetDescription(),
                UnitCodes.ATM.GetDescription(),
                UnitCodes.torr.GetDescription(),
                UnitCodes.Celsius.GetDescription(),
                UnitCodes.Fahrenheit.GetDescription(),
                UnitCodes.Kelvin.GetDescription(),
                UnitCodes.Rankine.GetDescription(),
                UnitCodes.mV.GetDescription(),
                UnitCodes.Volt.GetDescription(),
                UnitCodes.Ohm.GetDescription(),
                UnitCodes.kOhm.GetDescription(),
            },
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        /// <summary>
        /// The sensor limit labels are also data: the range validators and the unit conversion
        /// parse their text back, so they must only ever hold numbers in the invariant Format form
        /// or stay empty.
        /// </summary>
        private readonly Label _lowerSensorLimitValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _lslUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
        private readonly Label _upperSensorLimitValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _uslUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
        private readonly Label _minimumSpanValue = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _minSpanUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };

        /// <summary>
        /// Its validator is added in the constructor rather than here, because a field initializer
        /// cannot refer to instance fields such as the sensor limit labels and _currentUnitsCode.
        /// </summary>
        private readonly Entry _lowerRangeValueEntry = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Keyboard.Numeric
        };
        private readonly Label _lrvUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
        private readonly Entry _upperRangeValueEntry = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Keyboard.Numeric
        };
        private readonly Label _urvUnit = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
        /// <summary>
        /// This validator depends only on the typed text, so it can be declared in the field
        /// initializer.
        /// </summary>
        private readonly Entry _dampingValue = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Behaviors = { new CustomValidationBehavior(s =>
            {
                // If parsing fails, value is left at 0, so b2 is true, but b1 still makes the
                // result false.
                float value;
                bool b1 = float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
                // Accepted when the text parses and is at most 60; for example "75" is rejected
                // and "2.5" is accepted.
                bool b2 = value <= 60;
                return b1 && b2;
            }) },
            Keyboard = Keyboard.Numeric
        };

        //Commands
        private Command2 _command2;
        /// <summary>
        /// These fields and _command2 stay null until GetReadCommands runs, and OnAppearing skips
        /// any that are null.
        /// </summary>
        private Command3 _command3;
        private Command14 _command14;
        private Command15 _command15;

        /// <summary>
        /// The unit in which the sensor limit labels and range entries are currently expressed. The
        /// validators and the conversion read the text in this unit.
        /// </summary>
        private UnitCodes _currentUnitsCode;

        #endregion

        #region Constructor

        public VariablesPage(IModem modem, Device device, INavigation navigation, 
            Func<IModem, Device, ExternalVariablePage> externalVariablesPageFact, 
            Func<IModem, Device, CommonPracticeFunctionsPage> commonPracticeFunctionsPageFact)
        {
            // Default unit before any read; OnAppearing replaces it with the unit reported by
            // Command14.
            _currentUnitsCode = UnitCodes.kPa;

            Modem = modem;
            HartDevice = device;

            _navigation = navigation;
            _externalVariablesPageFact = externalVariablesPageFact;
            _commonPracticeFunctionsPageFact = commonPracticeFunctionsPageFact;

            _variablesPageButton.Clicked += VariablesPageButtonOnClicked;

            _functionsPageButton.Clicked += FunctionsPageButtonOnClicked;

            // This is the only handler that Dispose removes; the two button handlers stay
            // attached.
            _unitsPicker.SelectedIndexChanged += UnitsPickerOnSelectedIndexChanged;

            // Accepts the lower range text only if it and both sensor limit labels parse and the
            // value lies between the limits, all taken as absolute values in _currentUnitsCode.
            // Before limits are read the labels are empty, so every entry fails. With limits
            // -100.000 and 100.000 kPa, "150" fails and "-100" passes.
            _lowerRangeValueEntry.Behaviors.Add(new CustomValidationBehavior(s =>
            {
                float lowerLimit, upperLimit;
                double value;
                var lowerParsed = float.TryParse(_lowerSensorLimitValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out lowerLimit);
                var upperParsed = float.TryParse(_upperSensorLimitValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out upperLimit);
                if (double.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value) && lowerParsed && upperParsed)
                {
                    var lowerLimitWithUnit = ((double)lowerLimit).CreateAbsoluteValueWithUnit(_currentUnitsCode);
                    var upperLimitWithUnit = ((double)upperLimit).CreateAbsoluteValueWithUnit(_currentUnitsCode);
                    var valueWithUnit = value.CreateAbsoluteValueWithUnit(_currentUnitsCode);
                    // Both ends are inclusive: a value equal to a limit at this precision passes.
                    return !Comparer.IsGreater(valueWithUnit, upperLimitWithUnit, DecimalPoint) && !Comparer.IsLess(valueWithUnit, lowerLimitWithUnit, DecimalPoint);
                }
                else
                {
                    return false;
                }
            }));

            // Applies the same check to the upper range entry; each entry is tested against the
            // sensor limits only, not against the other entry.
            _upperRangeValueEntry.Behaviors.Add(new CustomValidationBehavior(s =>
            {
                float lowerLimit, upperLimit;
                double value;
                var lowerParsed = float.TryParse(_lowerSensorLimitValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out lowerLimit);
                var upperParsed = float.TryParse(_upperSensorLimitValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out upperLimit);
                if (double.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value) && lowerParsed && upperParsed)
                {
                    var lowerLimitWithUnit = ((double)lowerLimit).CreateAbsoluteValueWithUnit(_currentUnitsCode);
                    var upperLimitWithUnit = ((double)upperLimit).CreateAbsoluteValueWithUnit(_currentUnitsCode);
                    var valueWithUnit = value.CreateAbsoluteValueWithUnit(_currentUnitsCode);
                    return !Comparer.IsGreater(valueWithUnit, upperLimitWithUnit, DecimalPoint) && !Comparer.IsLess(valueWithUnit, lowerLimitWithUnit, DecimalPoint);
                }
                else
                {
                    return false;
                }
            }));

            // All command fields are still null at this point, so this call sets no text.
            OnAppearing();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Passed into every command built here and into both page factories.
        /// </summary>
        public Device HartDevice { get; set; }

        private IModem Modem { get; set; }

        #endregion

        #region Event handler

        private void FunctionsPageButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // The returned task is not awaited, so the handler returns before the navigation
            // finishes.
            _navigation.PushAsync(_commonPracticeFunctionsPageFact(Modem, HartDevice));
        }

        private void VariablesPageButtonOnClicked(object sender, EventArgs eventArgs)
        {
            _navigation.PushAsync(_externalVariablesPageFact(Modem, HartDevice));
        }

        #endregion

        #region Handler methods

        /// <summary>
        /// Copies the results of whichever command objects exist into the controls, each block on
        /// its own. It is called from the constructor, ReadCommandsDone and WriteCommandsDone, and
        /// not by any framework lifecycle.
        /// </summary>
        protected void OnAppearing()
        {

            if (_command2 != null)
            {
                _currentValue.Text = _command2.Current.ToString(Format, CultureInfo.InvariantCulture);
                _porValue.Text = _command2.PercentOfRange.ToString(Format, CultureInfo.InvariantCulture);

            }

            if (_command3 != null)
            {
                _pvValue.Text = _command3.Pv.ToString(Format, CultureInfo.InvariantCulture);
                _pvUnit.Text = _command3.PvUnit.GetDescription();

                _svValue.Text = _command3.Sv.ToString(Format, CultureInfo.InvariantCulture);
                _svUnit.Text = _command3.SvUnit.GetDescription();

                _tvValue.Text = _command3.Tv.ToString(Format, CultureInfo.InvariantCulture);
                _tvUnit.Text = _command3.TvUnit.GetDescription();

                _fvValue.Text = _command3.Fv.ToString(Format, CultureInfo.InvariantCulture);
                _fvUnit.Text = _command3.FvUnit.GetDescription();
            }

            if (_command14 != null)
            {
                _lowerSensorLimitValue.Text = _command14.LowerSensorLimit.ToString(Format, CultureInfo.InvariantCulture);
                _upperSensorLimitValue.Text = _command14.UpperSensorLimit.ToString(Format, CultureInfo.InvariantCulture);
                _minimumSpanValue.Text = _command14.MinimumSpan.ToString(Format, CultureInfo.InvariantCulture);
                // A chained assignment gives all three limit unit labels the same description.
                _lslUnit.Text = _uslUnit.Text = _minSpanUnit.Text = _command14.Units.GetDescription();

                // Set before SelectedIndex changes, so the picker handler sees the same unit and
                // returns without converting the values just read.
                _currentUnitsCode = _command14.Units;

                // IndexOf gives -1 when the device's unit is not among the picker items. The
                // picker is then left with nothing selected, and IsValid blocks the write.
                var index = _unitsPicker.Items.IndexOf(_command14.Units.GetDescription());

                _unitsPicker.SelectedIndex = index;
            }

            if (_command15 != null)
            {
                // Overwrites anything typed in the range and damping entries with the values just
                // read; the range unit labels come from Command15's own units.
                _lowerRangeValueEntry.Text = _command15.LowerRangeValue.ToString(Format, CultureInfo.InvariantCulture);
                _upperRangeValueEntry.Text = _command15.UpperRangeValue.ToString(Format, CultureInfo.InvariantCulture);
                _lrvUnit.Text = _urvUnit.Text = _command15.UpperAndLowerRangeValuesUnits.GetDescription();
                _dampingValue.Text = _command15.Damping.ToString(Format, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Only unhooks the picker handler; nothing else is released.
        /// </summary>
        protected void OnDisappearing()
        {
            _unitsPicker.SelectedIndexChanged -= UnitsPickerOnSelectedIndexChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A unit must be selected and all validators on damping, lower and upper range must pass.
        /// Any single failure blocks the write.
        /// </summary>
        public override bool IsValid()
        {
            // Each entry counts as valid only if every IValidatorBehavior attached to it reports
            // IsValid, including the behaviors added in the constructor.
            if (_unitsPicker.SelectedIndex >= 0 && _dampingValue
                .Behaviors.OfType<IValidatorBehavior>()
                .All(b => b.IsValid))
            {
                if (_lowerRangeValueEntry
                    .Behaviors.OfType<IValidatorBehavior>()
                    .All(b => b.IsValid))
                {
                    return _upperRangeValueEntry
                        .Behaviors.OfType<IValidatorBehavior>()
                        .All(b => b.IsValid);
                }
            }
            return false;
        }

        /// <summary>
        /// Refreshes from the re-read commands that GetWriteCommands appends after the writes.
        /// </summary>
        public override void WriteCommandsDone()
        {
            OnAppearing();
        }

        /// <summary>
        /// Refreshes the controls from the command objects that GetReadCommands stored.
        /// </summary>
        public override void ReadCommandsDone()
        {
            OnAppearing();
        }

        public override IEnumerable<ICommand> GetReadCommands()
        {
            // New command objects are created on each call and kept in fields, so OnAppearing
            // later reads results from the same instances the transactions ran.
            _command2 = new Command2(HartDevice);
            _command3 = new Command3(HartDevice);
            _command14 = new Command14(HartDevice);
            _command15 = new Command15(HartDevice);
            // Select is deferred, so each enumeration of the result wraps the same four commands
            // in new HartLongCommandTransaction objects, in the order 2, 3, 14, 15.
            return new HartCommand[]
            {
                _command2,
                _command3,
                _command14,
                _command15
            }.Select(c => new HartLongCommandTransaction(Modem, c, AppSettings.PrimaryMaster));
        }

        public override IEnumerable<ICommand> GetWriteCommands()
        {
            // Requires a selected unit and entries that parse, which IsValid checks first.
            var unit = _unitsPicker.Items[_unitsPicker.SelectedIndex].Parse<UnitCodes>();
            // float.Parse throws on text that does not parse, and SelectedIndex -1 would make the
            // Items lookup above throw, hence the IsValid check first.
            var upperRangeValue = float.Parse(_upperRangeValueEntry.Text.ToInvariant(), CultureInfo.InvariantCulture);
            var lowerRangeValue = float.Parse(_lowerRangeValueEntry.Text.ToInvariant(), CultureInfo.InvariantCulture);
            var diamptingTime = float.Parse(_dampingValue.Text.ToInvariant(), CultureInfo.InvariantCulture);

            // The three writes come first, built from the damping, the picked unit and both range
            // values. The stored read commands follow, so the device's values after the write are
            // what WriteCommandsDone shows.
            return new HartCommand[] { new Command34(HartDevice, diamptingTime), new Command44(HartDevice, unit), new Command35(HartDevice, unit, upperRangeValue, lowerRangeValue), _command14, _command2, _command3, _command15 }
                .Select(c => new HartLongCommandTransaction(Modem, c, AppSettings.PrimaryMaster));
        }

        private void UnitsPickerOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // Nothing is selected, for example after OnAppearing set an index of -1.
            if (_unitsPicker.SelectedIndex < 0) return;

            // Turns the picked item's text back into a UnitCodes value.
            var unit = _unitsPicker.Items[_unitsPicker.SelectedIndex].Parse<UnitCodes>();
            // The same unit needs no conversion; this also makes the selection set by OnAppearing
            // a no-op here.
            if (unit == _currentUnitsCode) return;

            // The limit labels hold text written with Format, so they parse back. If limits were
            // never read the labels are empty and there is nothing to convert.
            float lowerSensorLimitValue, upperSensorLimitValue, minimumSpanValue;
            if (!float.TryParse(_lowerSensorLimitValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out lowerSensorLimitValue)
                || !float.TryParse(_upperSensorLimitValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out upperSensorLimitValue)
                || !float.TryParse(_minimumSpanValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out minimumSpanValue)) return;

            // Values are wrapped as absolute values in the old unit so that GetInUnit converts
            // offset units such as temperatures in full.
            var currentValueWithUnitOfLslLimit = ((double)lowerSensorLimitValue).CreateAbsoluteValueWithUnit(_currentUnitsCode);
            var currentValueWithUnitOfUslLimit = ((double)upperSensorLimitValue).CreateAbsoluteValueWithUnit(_currentUnitsCode);
            // The span is a difference, so it is converted as the end point lower limit + span
            // and the converted lower limit is subtracted again below.
            var currentValueWithUnitOfMinimalSpan = ((double)lowerSensorLimitValue + minimumSpanValue).CreateAbsoluteValueWithUnit(_currentUnitsCode);

            var newValueWithUnitOfLslLimit = currentValueWithUnitOfLslLimit.GetInUnit(unit);
            var newValueWithUnitOfUslLimit = currentValueWithUnitOfUslLimit.GetInUnit(unit);
            // Converts the span's end point (lower limit plus span) into the new unit.
            var newValueWithUnitOfMinimalSpan = currentValueWithUnitOfMinimalSpan.GetInUnit(unit);

            _lowerSensorLimitValue.Text = ((float)newValueWithUnitOfLslLimit).ToString(Format, CultureInfo.InvariantCulture);
            _upperSensorLimitValue.Text = ((float)newValueWithUnitOfUslLimit).ToString(Format, CultureInfo.InvariantCulture);
            // Subtracting the converted lower limit turns the end point back into a span. With -40
            // °C and a span of 10, the end point is -30 °C; in Kelvin that gives 243.15 - 233.15 =
            // 10.
            _minimumSpanValue.Text = ((float)newValueWithUnitOfMinimalSpan - (float)newValueWithUnitOfLslLimit).ToString(Format, CultureInfo.InvariantCulture);
            // The range unit labels now follow the picker unit as well, since the range entries
            // are converted below.
            _lslUnit.Text = _uslUnit.Text = _minSpanUnit.Text = _lrvUnit.Text = _urvUnit.Text = unit.GetDescription();

            // Range entries are converted too, so they stay comparable with the converted sensor
            // limits in the validators. An entry that does not parse is left as typed.
            float lowerRangeValueString, upperRangeValueString;
            // Converted with the same absolute wrapping as the limits, using the old unit still
            // held in _currentUnitsCode.
            if (float.TryParse(_lowerRangeValueEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out lowerRangeValueString))
            {
                var currentValueWithUnitOfLrValue = ((double)lowerRangeValueString).CreateAbsoluteValueWithUnit(_currentUnitsCode);
                var newValueWithUnitOfLrValue = currentValueWithUnitOfLrValue.GetInUnit(unit);
                _lowerRangeValueEntry.Text = ((float)newValueWithUnitOfLrValue).ToString(Format, CultureInfo.InvariantCulture);
            }
            if (float.TryParse(_upperRangeValueEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out upperRangeValueString))
            {
                var currentValueWithUnitOfUrValue = ((double)upperRangeValueString).CreateAbsoluteValueWithUnit(_currentUnitsCode);
                var newValueWithUnitOfUrValue = currentValueWithUnitOfUrValue.GetInUnit(unit);
                _upperRangeValueEntry.Text = ((float)newValueWithUnitOfUrValue).ToString(Format, CultureInfo.InvariantCulture);
            }

            // Updated last, because every conversion above must read the old unit.
            _currentUnitsCode = unit;
        }

        #endregion

        #region IView Implementation

        /// <summary>
        /// Lays out four table sections: process variables, units, sensor limits, and range with
        /// damping and the functions button. The returned controls are the same field instances
        /// that the other methods read and write.
        /// </summary>
        public View GetView()
        {

            var processVariableSection = FormsHelper.CreateGroup(
                    FormsHelper.CreatePosition("PV:", _pvValue, _pvUnit),
                    FormsHelper.CreatePosition("SV:", _svValue, _svUnit),
                    FormsHelper.CreatePosition("TV:", _tvValue, _tvUnit),
                    FormsHelper.CreatePosition("FV:", _fvValue, _fvUnit),
                    FormsHelper.CreatePosition(AppResources.Current + ":", _currentValue, "mA"),
                    FormsHelper.CreatePosition(AppResources.PoR + ":", _porValue, "%"),
                    FormsHelper.CreatePosition(AppResources.VariablesMonitor ?? string.Empty, _variablesPageButton));

            var unitsSection = FormsHelper.CreateGrid(new[]
                {
                    new Tuple<string, View>(AppResources.Units + ":", _unitsPicker)
                }, false);

            var sensorLimitsSection = FormsHelper.CreateGroup(
                    FormsHelper.CreatePosition(AppResources.LowerSensorLimit + ":", _lowerSensorLimitValue, _lslUnit),
                    FormsHelper.CreatePosition(AppResources.UpperSensorLimit + ":", _upperSensorLimitValue, _uslUnit),
                    FormsHelper.CreatePosition(AppResources.MinimumSpan + ":", _minimumSpanValue, _minSpanUnit));

            // Each range row pairs an entry with its unit label in a horizontal stack; the damping
            // row uses a fixed "s" label.
            var rangeSection = FormsHelper.CreateGrid(new[]
                {
                    new Tuple<string, View>(AppResources.LowerRangeValue + ":",
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                _lowerRangeValueEntry,
                                _lrvUnit
                            }
                        }),
                    new Tuple<string, View>(AppResources.UpperRangeValue + ":",
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                _upperRangeValueEntry,
                                _urvUnit
                            }
                        }),
                    new Tuple<string, View>(AppResources.DampingValue + ":",
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                _dampingValue,
                                new Label
                                {
                                    Text = "s",
                                    VerticalOptions = LayoutOptions.Center
                                }
                            }
                        }),
                    new Tuple<string, View>(AppResources.Functions, _functionsPageButton)
                }, false);

            // The table uses uneven rows, so each ViewCell is sized by its grouped content rather
            // than a fixed row height.
            return new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true,
                Root = new TableRoot
                {
                    new TableSection(AppResources.ProcessVariables)
                    {
                        new ViewCell {View =  processVariableSection }
                    },
                    new TableSection(AppResources.Units)
                    {
                        new ViewCell {View = unitsSection}
                    },
                    new TableSection(AppResources.SensorLimits)
                    {
                        new ViewCell {View = sensorLimitsSection}
                    },
                    new TableSection(AppResources.Range)
                    {
                        new ViewCell {View = rangeSection}
                    }
                }
            };
        }

        #endregion

        /// <summary>
        /// Only unhooks the picker handler; after this, picking a unit no longer converts the shown
        /// values.
        /// </summary>
        public void Dispose()
        {
            OnDisappearing();
        }
    }
}
