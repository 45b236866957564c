/*
 * Edits the LCD meter settings of a HART device through a set of switches, pickers and entries.
 * GetReadCommands builds two read commands and keeps them in fields. After those transactions run,
 * ReadEnds copies the decoded values into the controls. It also saves the display mode and bias,
 * which have no control. GetWriteCommands turns the controls back into two write commands, sending
 * those saved values back, and WriteEnds shows what the write commands carried. Devices for which
 * IsMpc3 is true get empty command arrays, and the decimal point picker is kept in step with the
 * meter enum by two mirrored switch methods.
 */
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
    public class LcdFunctionController
    {
        /// <summary>
        /// Three fixed decimals for the user range text, always formatted with the invariant
        /// culture, e.g. 12.5 becomes "12.500".
        /// </summary>
        private const string Format = "F3";

        /// <summary>
        /// Command133 and Command245 are set by GetReadCommands, and Command132 and Command244 by
        /// GetWriteCommands. Each stays null until its method runs, and the matching ReadEnds or
        /// WriteEnds takes its values from it.
        /// </summary>
        private Command133 _command133;
        private Command244 _command244;
        private Command245 _command245;
        private Command132 _command132;

        /// <summary>
        /// Labelled as the menu lock: on means local control is disabled, both when ReadEnds fills
        /// it and when GetWriteCommands reads it.
        /// </summary>
        private readonly Switch _localSettingsChangeSwitch;
        private readonly Switch _lcdEnabledSwitch;

        private readonly Switch _showUnitsSwitch;

        private readonly Picker _display1VariablePicker;
        private readonly Picker _display2VariablePicker;

        private readonly Entry _lowerRangeUserEntry;
        private readonly Entry _upperRangeUserEntry;
        private readonly Entry _userUnitsEntry;

        private readonly Picker _commaPositionPicker;


        /// <summary>
        /// Display mode and bias have no control. ReadEnds saves them from the last Command133 so
        /// that a write sends them back unchanged, and before any read they keep their default
        /// values.
        /// </summary>
        private LcdMeterDisplayMode _lcdMeterDisplayMode;
        private byte _bias;

        public LcdFunctionController()
        {
            _localSettingsChangeSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            _lcdEnabledSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            _showUnitsSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // Index 0 leaves the percent-of-range bit clear and index 1 sets it, so
            // GetWriteCommands and ReadEnds rely on this item order.
            _display1VariablePicker = new Picker
            {
                Items = { AppResources.Current, AppResources.PoR },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Index 1 stands for the UserRerange bit alone, and index 0 for neither display-2 bit.
            _display2VariablePicker = new Picker
            {
                Items = { AppResources.Pressure, AppResources.User },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The validator accepts the text only if, after ToInvariant, it parses as a float in
            // the invariant culture. The empty starting text fails, so IsValid stays false until a
            // read fills the entry.
            _lowerRangeUserEntry = new NumericTextBox
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                Behaviors = {new CustomValidationBehavior(s => { float f; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out f); })}
            };

            _upperRangeUserEntry = new NumericTextBox
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                Behaviors = { new CustomValidationBehavior(s => { float f; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out f); }) }
            };

            _userUnitsEntry = new Entry
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Text,
            };

            // Item order matches GetDecimalPointEnum and GetDecimalPointIndex: index i puts the
            // point after i digits, e.g. index 2 is "XX.XXX".
            _commaPositionPicker = new Picker
            {
                Items = { ".XXXXX", "X.XXXX", "XX.XXX", "XXX.XX", "XXXX.X", "XXXXX." },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
        }

        /// <summary>
        /// Pairs each localized label, with a colon appended, with its control in this order and
        /// passes the pairs to FormsHelper.CreateGrid.
        /// </summary>
        public View View()
        {
            return
               FormsHelper.CreateGrid(
                       new[]
                       {
                           new System.Tuple<string, View>(AppResources.MenuLocked + @":", _localSettingsChangeSwitch),
                           new System.Tuple<string, View>(AppResources.LcdDisplayEnabled + @":", _lcdEnabledSwitch),
                           new System.Tuple<string, View>(AppResources.ShowUnits + @":", _showUnitsSwitch),
                           new System.Tuple<string, View>(AppResources.DecimalPointDisplay + @":", _commaPositionPicker),
                           new System.Tuple<string, View>(AppResources.Display1ProcessVariable + @":", _display1VariablePicker),
                           new System.Tuple<string, View>(AppResources.Display2ProcessVariable + @":", _display2VariablePicker),
                           new System.Tuple<string, View>(AppResources.UsersLowerRange + @":", _lowerRangeUserEntry),
                           new System.Tuple<string, View>(AppResources.UsersUpperRange + @":", _upperRangeUserEntry),
                           new System.Tuple<string, View>(AppResources.UsersUnits + @":", _userUnitsEntry),
                       },
                       false);
        }

        /// <summary>
        /// True when every validator on the two range entries reports valid. The units entry has no
        /// validator, so All over an empty set yields true and that entry never blocks.
        /// </summary>
        public bool IsValid()
        {
            return _lowerRangeUserEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid) && _upperRangeUserEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid) && _userUnitsEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid);
        }

        public ICommand[] GetReadCommands(IModem modem, Device device)
        {
            // No LCD commands for this device kind. The configuration page also skips ReadEnds and
            // WriteEnds for it, since the command fields stay unset.
            if (device.IsMpc3())
            {
                return new ICommand[0];
            }
            // The new commands replace any earlier ones, so ReadEnds shows the responses to this
            // read.
            _command133 = new Command133(device);
            _command245 = new Command245(device);
            return new ICommand[]
            {
                new HartLongCommandTransaction(modem, _command133, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _command245, AppSettings.PrimaryMaster),
            };
        }

        public ICommand[] GetWriteCommands(IModem modem, Device device)
        {
            if (device.IsMpc3())
            {
                return new ICommand[0];
            }

            // float.Parse throws FormatException on text that the entry validators reject, so
            // IsValid must be true before this runs.
            _command244 = new Command244(device,
               _userUnitsEntry.Text,
               float.Parse(_lowerRangeUserEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture),
               float.Parse(_upperRangeUserEntry.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture));

            // Builds the display flags starting from no bits set: display 1 at index 1 adds
            // PercentOfRange and the units switch adds DisplayUnit. For example, index 1 with
            // units on gives PercentOfRange | DisplayUnit.
            var lcdMeterDisplayVariable = (LcdMeterDisplayVariable)0;
            if (_display1VariablePicker.SelectedIndex == 1)
            {
                lcdMeterDisplayVariable |= LcdMeterDisplayVariable.PercentOfRange;
            }
            else
            {
                lcdMeterDisplayVariable &= ~LcdMeterDisplayVariable.PercentOfRange;
            }

            if (_showUnitsSwitch.IsToggled)
            {
                lcdMeterDisplayVariable |= LcdMeterDisplayVariable.DisplayUnit;
            }
            else
            {
                lcdMeterDisplayVariable &= ~LcdMeterDisplayVariable.DisplayUnit;
            }

            // Index 1 means the user rerange only (without the temperature bit). Index 0 clears both
            // bits.
            if (_display2VariablePicker.SelectedIndex == 1)
            {
                lcdMeterDisplayVariable |= LcdMeterDisplayVariable.UserRerange;
                lcdMeterDisplayVariable &= ~LcdMeterDisplayVariable.HeadOrElectronicTemp;

            }
            else
            {
                lcdMeterDisplayVariable &= ~LcdMeterDisplayVariable.HeadOrElectronicTemp;
                lcdMeterDisplayVariable &= ~LcdMeterDisplayVariable.UserRerange;
            }

            // A locked menu disables local control. Display mode and bias are not shown in the UI and
            // come from the last read.
            _command132 = new Command132(device,
                _localSettingsChangeSwitch.IsToggled ? LcdLocalControl.Disabled : LcdLocalControl.Enabled,
                _lcdEnabledSwitch.IsToggled ? LcdMeterConfiguration.IntegralLCD : LcdMeterConfiguration.NotInstalled,
                _lcdMeterDisplayMode,
                lcdMeterDisplayVariable,
                GetDecimalPointEnum(_commaPositionPicker.SelectedIndex),
                _bias);

            // Command132 goes before Command244, each wrapped in a HartLongCommandTransaction as
            // primary master.
            return new ICommand[]
            {
                new HartLongCommandTransaction(modem, _command132, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _command244, AppSettings.PrimaryMaster),
            };
        }



        /// <summary>
        /// Needs GetReadCommands to have run for a device that is not Mpc3, or the command fields
        /// are null. The updates are posted to the UI thread, where Xamarin.Forms controls must be
        /// changed, so they run after this method returns.
        /// </summary>
        public void ReadEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _localSettingsChangeSwitch.IsToggled = _command133.LocalControl == LcdLocalControl.Disabled;
                _lcdEnabledSwitch.IsToggled = _command133.MeterConfig != LcdMeterConfiguration.NotInstalled;

                // True only when the PercentOfRange bit is set in the read value, whatever other
                // bits are also present.
                var display1Por = (_command133.MeterDispVar & LcdMeterDisplayVariable.PercentOfRange) == LcdMeterDisplayVariable.PercentOfRange;
                _display1VariablePicker.SelectedIndex = display1Por ? 1 : 0;

                _showUnitsSwitch.IsToggled = (_command133.MeterDispVar & LcdMeterDisplayVariable.DisplayUnit) ==
                              LcdMeterDisplayVariable.DisplayUnit;

                var tmp = _command133.MeterDispVar;
                // Only the two display-2 bits are kept. Only UserRerange alone selects index 1, and
                // any other mix shows index 0.
                tmp &= ((LcdMeterDisplayVariable.HeadOrElectronicTemp | LcdMeterDisplayVariable.UserRerange));
                _display2VariablePicker.SelectedIndex = tmp == LcdMeterDisplayVariable.UserRerange ? 1 : 0;

                // An unknown decimal point value falls back to index 3, "XXX.XX".
                _commaPositionPicker.SelectedIndex = GetDecimalPointIndex(_command133.MeterDispDecPoint);

                // Written with three decimals in the invariant culture so that GetWriteCommands
                // can parse the text back, e.g. 0.25 becomes "0.250".
                _lowerRangeUserEntry.Text = _command245.UserShift.ToString(Format, CultureInfo.InvariantCulture);
                _upperRangeUserEntry.Text = _command245.UserAmpl.ToString(Format, CultureInfo.InvariantCulture);
                _userUnitsEntry.Text = _command245.UserUnit;

                // Saved here and sent back by the next write, since no control edits these values.
                _lcdMeterDisplayMode = _command133.MeterDispMode;
                _bias = _command133.MeterDispEBiasCnt;
            });
        }

        /// <summary>
        /// Shows what the last write sent, taken from the write commands rather than from a new
        /// device read. The saved display mode and bias are left as they were.
        /// </summary>
        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _localSettingsChangeSwitch.IsToggled = _command132.LocalControl == LcdLocalControl.Disabled;
                _lcdEnabledSwitch.IsToggled = _command132.MeterConfig != LcdMeterConfiguration.NotInstalled;

                var display1Por = (_command132.MeterDispVar & LcdMeterDisplayVariable.PercentOfRange) == LcdMeterDisplayVariable.PercentOfRange;
                _display1VariablePicker.SelectedIndex = display1Por ? 1 : 0;

                _showUnitsSwitch.IsToggled = (_command132.MeterDispVar & LcdMeterDisplayVariable.DisplayUnit) ==
                              LcdMeterDisplayVariable.DisplayUnit;

                var tmp = _command132.MeterDispVar;
                tmp &= LcdMeterDisplayVariable.HeadOrElectronicTemp | LcdMeterDisplayVariable.UserRerange;
                _display2VariablePicker.SelectedIndex = tmp == LcdMeterDisplayVariable.UserRerange ? 1 : 0;

                _commaPositionPicker.SelectedIndex = GetDecimalPointIndex(_command132.MeterDispDecPoint);

                _lowerRangeUserEntry.Text = _command244.UserShift.ToString(Format, CultureInfo.InvariantCulture);
                _upperRangeUserEntry.Text = _command244.UserAmpl.ToString(Format, CultureInfo.InvariantCulture);
                _userUnitsEntry.Text = _command244.UserUnit;
            });
        }

        /// <summary>
        /// Maps a picker index to the decimal point value. -1 (nothing selected) or any index
        /// outside 0 to 5 yields XXX_XX, the same as index 3.
        /// </summary>
        private static LcdMeterDisplayDecimalPoint GetDecimalPointEnum(int index)
        {
            switch (index)
            {
                case 5:
                    return LcdMeterDisplayDecimalPoint.XXXXX_;
                case 4:
                    return LcdMeterDisplayDecimalPoint.XXXX_X;
                case 3:
                    return LcdMeterDisplayDecimalPoint.XXX_XX;
                case 2:
                    return LcdMeterDisplayDecimalPoint.XX_XXX;
                case 1:
                    return LcdMeterDisplayDecimalPoint.X_XXXX;
                case 0:
                    return LcdMeterDisplayDecimalPoint._XXXXX;
                default:
                    return LcdMeterDisplayDecimalPoint.XXX_XX;
            }
        }

        /// <summary>
        /// Inverse of GetDecimalPointEnum; an unknown value selects index 3, matching that method's
        /// default.
        /// </summary>
        private static int GetDecimalPointIndex(LcdMeterDisplayDecimalPoint lcdMeterDisplayDecimalPoint)
        {
            switch (lcdMeterDisplayDecimalPoint)
            {
                case LcdMeterDisplayDecimalPoint.XXXXX_:
                    return 5;
                case LcdMeterDisplayDecimalPoint.XXXX_X:
                    return 4;
                case LcdMeterDisplayDecimalPoint.XXX_XX:
                    return 3;
                case LcdMeterDisplayDecimalPoint.XX_XXX:
                    return 2;
                case LcdMeterDisplayDecimalPoint.X_XXXX:
                    return 1;
                case LcdMeterDisplayDecimalPoint._XXXXX:
                    return 0;
                default:
                    return 3;
            }
        }
    }
}
