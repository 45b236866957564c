using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Hart.Universal.Extensions;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Pages.BtmConfig.Commands;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.BtmConfig
{
    /// <summary>
    /// The BTM config page
    /// </summary>
    public class BtmConfigPage : ContentPage
    {
        /// <summary>
        /// The modem
        /// </summary>
        private readonly IModem _modem;

        /// <summary>
        /// The commands runner
        /// </summary>
        private ICommandsRunner _commandsRunner;

        /// <summary>
        /// The cancellation token source
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// The read button
        /// </summary>
        private Button _readButton;

        /// <summary>
        /// The reset errors button
        /// </summary>
        private Button _resetErrorsButton;

        /// <summary>
        /// The reset to factory button
        /// </summary>
        private Button _resetToFactoryButton;

        /// <summary>
        /// The set time to off button
        /// </summary>
        private Button _setTimeToOffButton;

        /// <summary>
        /// The set power off button
        /// </summary>
        private Button _setPowerOffButton;

        /// <summary>
        /// The indicatorLayout
        /// </summary>
        private StackLayout _indicatorlayout;

        /// <summary>
        /// The command description label
        /// </summary>
        private Label _commandDescriptionLabel;

        /// <summary>
        /// The command executor indicator
        /// </summary>
        private ActivityIndicator _commandExecutorIndicator;

        /// <summary>
        /// The identifier
        /// </summary>
        private Label _id;

        /// <summary>
        /// The name
        /// </summary>
        private Label _name;

        /// <summary>
        /// The date
        /// </summary>
        private Label _date;
        
        /// <summary>
        /// The added preambles
        /// </summary>
        private Label _preambles;

        /// <summary>
        /// The lost frames
        /// </summary>
        private Label _lostFrames;

        /// <summary>
        /// The battery
        /// </summary>
        private Label _battery;
        
        /// <summary>
        /// The battery temperature
        /// </summary>
        private Label _batteryTemp;
        
        /// <summary>
        /// The battery voltage
        /// </summary>
        private Label _batteryVolt;

        /// <summary>
        /// The squawk switch
        /// </summary>
        private Switch _squawkSwitch;

        /// <summary>
        /// The cd polarity reversed switch
        /// </summary>
        private Switch _cdPolarityReversedSwitch;
        
        /// <summary>
        /// The usb compliant switch
        /// </summary>
        private Switch _usbCompliantSwitch;

        /// <summary>
        /// The error bit0
        /// </summary>
        private CheckBox _errorBit0;

        /// <summary>
        /// The error bit1
        /// </summary>
        private CheckBox _errorBit1;

        /// <summary>
        /// The error bit2
        /// </summary>
        private CheckBox _errorBit2;

        /// <summary>
        /// The error bit3
        /// </summary>
        private CheckBox _errorBit3;

        /// <summary>
        /// The error bit4
        /// </summary>
        private CheckBox _errorBit4;

        /// <summary>
        /// The error bit5
        /// </summary>
        private CheckBox _errorBit5;

        /// <summary>
        /// The time to off
        /// </summary>
        private Entry _timeToOff;

        /// <summary>
        /// The sensitivity picker
        /// </summary>
        private Picker _sensitivityPicker;

        /// <summary>
        /// The gain picker
        /// </summary>
        private Picker _gainPicker;

        /// <summary>
        /// The switch actions enabled
        /// </summary>
        private bool _switchActionsEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="BtmConfigPage"/> class.
        /// </summary>
        /// <param name="modem">The modem.</param>
        /// <param name="singleCommandRunner">The single command runner.</param>
        /// <param name="commandsRunner">The commands runner.</param>
        public BtmConfigPage(
            IModem modem,
            Func<Page, ISingleCommandRunner> singleCommandRunner,
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _modem = modem;
            _commandsRunner = commandsRunner(singleCommandRunner(this));

            InitView();
        }

        /// <summary>
        /// When overridden, allows application developers to customize behavior immediately prior to the <see cref="T:Xamarin.Forms.Page" /> becoming visible.
        /// </summary>
        protected override void OnAppearing()
        {
            // Subscribe to command
            _commandsRunner.Begin += CommandsRunnerOnBegin;
            _commandsRunner.End += CommandsRunnerOnEnd;

            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.PreExecute += CommandsRunnerOnPreExecute;

            // Execute command
            _tokenSource = new CancellationTokenSource();
            _commandsRunner.Execute(GetReadCommands(_modem), _tokenSource.Token);

            base.OnAppearing();
        }

        /// <summary>
        /// When overridden, allows application developers to customize behavior immediately after the <see cref="T:Xamarin.Forms.Page" /> becomes invisible.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Unsubscribe to command
            _commandsRunner.Begin -= CommandsRunnerOnBegin;
            _commandsRunner.End -= CommandsRunnerOnEnd;

            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _commandsRunner.PreExecute -= CommandsRunnerOnPreExecute;

            _tokenSource?.Cancel();

            base.OnDisappearing();
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        private void InitView()
        {
            Title = "BTM Configuration";

            #region Buttons

            _readButton = new Button
            {
                Text = AppResources.Read,
                VerticalOptions = LayoutOptions.End
            };
            _readButton.Clicked += (sender, args) =>
            {
                _tokenSource = new CancellationTokenSource();
                _commandsRunner.Execute(GetReadCommands(_modem), _tokenSource.Token);
            };

            _resetToFactoryButton = new Button
            {
                Text = AppResources.ReturnToFactory,
                VerticalOptions = LayoutOptions.End
            };
            _resetToFactoryButton.Clicked += (sender, args) =>
            {
                _tokenSource = new CancellationTokenSource();
                ICommand command1 = new Command_df(_modem);
                ICommand command2 = new Command_dv(_modem);
                _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
            };

            _resetErrorsButton = new Button
            {
                Text = "Reset",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 0),
                Scale = 0.7,
                IsVisible = true
            };
            _resetErrorsButton.Clicked += (sender, args) =>
            {
                _tokenSource = new CancellationTokenSource();
                ICommand command1 = new Command_dx(_modem);
                ICommand command2 = new Command_dv(_modem);
                _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
            };

            _setTimeToOffButton = new Button
            {
                Text = "Set",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 0),
                Scale = 0.7,
            };
            _setTimeToOffButton.Clicked += (sender, args) =>
            {
                _tokenSource = new CancellationTokenSource();
                var time = ushort.Parse(_timeToOff.Text);
                ICommand command1 = new Command_ds(_modem, time);
                ICommand command2 = new Command_dv(_modem);
                _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
            };

            _setPowerOffButton = new Button
            {
                Text = "Power off",
                VerticalOptions = LayoutOptions.End
            };
            _setPowerOffButton.Clicked += (sender, args) =>
            {
                _tokenSource = new CancellationTokenSource();
                ICommand command1 = new Command_da(_modem);
                _commandsRunner.Execute(new[] { command1 }, _tokenSource.Token);
            };

            #endregion
            
            #region Indicators and descriptions

            _commandDescriptionLabel = new Label { VerticalOptions = LayoutOptions.Center, IsVisible = false };
            _commandExecutorIndicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.End, IsVisible = false };

            _indicatorlayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    _commandExecutorIndicator,
                    _commandDescriptionLabel
                },
                HorizontalOptions = LayoutOptions.Fill
            };

            #endregion

            #region Items

            _id = CreateLabel();
            _name = CreateLabel();
            _date = CreateLabel();
            _preambles = CreateLabel();
            _lostFrames = CreateLabel();
            _battery = CreateLabel("??? %");
            _batteryTemp = CreateLabel("??? °C");
            _batteryVolt = CreateLabel("");
            _squawkSwitch = CreateSwitch(
                s =>
                {
                    _tokenSource = new CancellationTokenSource();
                    ICommand command1 = s.IsToggled
                        ? (ICommand) new Command_dq(_modem)
                        : new Command_dw(_modem);
                    ICommand command2 = new Command_dv(_modem);
                    _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
                });
            _timeToOff = new NumericTextBox
            {
                Text = "???",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Behaviors =
                {
                    new Functions.Identification.CustomValidationBehavior(IsTextValidPowerOffTime)
                }
            };
            _timeToOff.TextChanged += (_, __) =>
            {
                _setTimeToOffButton.IsEnabled = IsTextValidPowerOffTime(_timeToOff.Text);
            };
            // The field starts as "???", set before the handler above was attached.
            _setTimeToOffButton.IsEnabled = IsTextValidPowerOffTime(_timeToOff.Text);

            _usbCompliantSwitch = CreateSwitch(
                s =>
                {
                    _tokenSource = new CancellationTokenSource();
                    ICommand command1 = s.IsToggled
                        ? (ICommand)new Command_dt(_modem)
                        : new Command_du(_modem);
                    ICommand command2 = new Command_dv(_modem);
                    _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
                });

            _cdPolarityReversedSwitch = CreateSwitch(
                s =>
                {
                    _tokenSource = new CancellationTokenSource();
                    ICommand command1 = !s.IsToggled
                        ? (ICommand)new Command_do(_modem)
                        : new Command_dp(_modem);
                    ICommand command2 = new Command_dv(_modem);
                    _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
                });

            _sensitivityPicker = new Picker()
            {
                Items = { "Normal", "Higher" },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            _sensitivityPicker.SelectedIndexChanged += (sender, args) =>
            {
                // A status read sets the picker too; like the switches, that sends nothing.
                if (!_switchActionsEnabled) return;
                _tokenSource = new CancellationTokenSource();
                var sensitivity = _sensitivityPicker.SelectedIndex == 1;
                ICommand command1 = new CommandSensitivity(_modem, sensitivity);
                ICommand command2 = new Command_dv(_modem);
                _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
            };

            _gainPicker = new Picker()
            {
                Items = { "Standard", "Higher", "High", "Highest" },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            _gainPicker.SelectedIndexChanged += (sender, args) =>
            {
                // A status read sets the picker too; like the switches, that sends nothing.
                if (!_switchActionsEnabled) return;
                _tokenSource = new CancellationTokenSource();
                var gain = _gainPicker.SelectedIndex;
                ICommand command1 = new CommandGain(_modem, gain);
                ICommand command2 = new Command_dv(_modem);
                _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
            };

            _errorBit0 = CreateCheckBox();
            _errorBit0.IsEnabled = false;
            _errorBit1 = CreateCheckBox();
            _errorBit1.IsEnabled = false;
            _errorBit2 = CreateCheckBox();
            _errorBit2.IsEnabled = false;
            _errorBit3 = CreateCheckBox();
            _errorBit3.IsEnabled = false;
            _errorBit4 = CreateCheckBox();
            _errorBit4.IsEnabled = false;
            _errorBit5 = CreateCheckBox();
            _errorBit5.IsEnabled = false;

            var descriptionLayout = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>("Name", _name),
                new Tuple<string, View>("Date", _date),
                new Tuple<string, View>("ID", _id)
            }, false);
            var errorsLayout = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(
                    ErrorFlags.PCRxOverrun.GetDescription(),
                    _errorBit0),
                new Tuple<string, View>(
                    ErrorFlags.PCRxError.GetDescription(),
                    _errorBit1),
                new Tuple<string, View>(
                    ErrorFlags.HartRxOverrun.GetDescription(),
                    _errorBit2),
                new Tuple<string, View>(
                    ErrorFlags.HartRxError.GetDescription(),
                    _errorBit3),
                new Tuple<string, View>(
                    ErrorFlags.BluetoothError.GetDescription(),
                    _errorBit4),
                new Tuple<string, View>(
                    ErrorFlags.UnexpectedResetByWatchdog.GetDescription(),
                    _errorBit5),

                // Empty label for displaying reset button on second grid column
                new Tuple<string, View>("", _resetErrorsButton),
            }, true);
            var statusLayout = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>("Added preambles", _preambles),
                new Tuple<string, View>("Lost frames", _lostFrames)
            }, false);
            var batteryLayout = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>("Battery", _battery),
                new Tuple<string, View>("Battery temperature", _batteryTemp),
                new Tuple<string, View>("Battery voltage", _batteryVolt)
            }, false);
            var powerOffStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    _timeToOff,
                    CreateLabel("min"),
                    _setTimeToOffButton
                },
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            var settingsLayout = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>("Time to Power Off", powerOffStack),
                new Tuple<string, View>("Squawk", _squawkSwitch),
                new Tuple<string, View>(
                    "USB Compliant",
                    _usbCompliantSwitch),
                new Tuple<string, View>(
                    "CD polarity reversed",
                    _cdPolarityReversedSwitch),
                new Tuple<string, View>(
                    "Sensitivity",
                    _sensitivityPicker),
                new Tuple<string, View>(
                    "Gain",
                    _gainPicker)
            }, true);
            var tableView = new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true
            };
            tableView.Root = new TableRoot
            {
                new TableSection("Description")
                {
                    new ViewCell {View = descriptionLayout}
                },
                new TableSection("Status")
                {
                    new ViewCell { View = statusLayout }
                },
                new TableSection("Errors")
                {
                    new ViewCell {View = errorsLayout}
                },
                new TableSection("Battery")
                {
                    new ViewCell {View = batteryLayout}
                },
                new TableSection("Settings")
                {
                    new ViewCell {View = settingsLayout}
                }
            };
            #endregion
            
            Content = new StackLayout
            {
                Children =
                {
                    tableView,
                    new StackLayout
                    {
                        Padding = new Thickness(5, 10, 5, 10),
                        Children =
                        {
                            _readButton,
                            _resetToFactoryButton,
                            _setPowerOffButton,
                            // Indicator on last index
                            _indicatorlayout,
                        }
                    }
                },
                HorizontalOptions = LayoutOptions.Fill
            };
        }
        
        private void CommandsRunnerOnPreExecute(object sender, ExecuteEventArgs executeEventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _commandDescriptionLabel.Text = executeEventArgs.CurrentCommand.Description ?? "";
            });
        }

        /// <summary>
        /// Commands the runner on command executed.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="commandEventArgs">The <see cref="CommandEventArgs"/> instance containing the event data</param>
        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                switch (commandEventArgs.Command)
                {
                    case Command_dm command:
                        _id.Text = command.BluetoothID;
                        break;

                    case Command_dv command:
                        try
                        {
                            _switchActionsEnabled = false;
                            _name.Text = command.Name;
                            _date.Text = command.Date;
                            _battery.Text = $"{command.BatLevel} %";
                            _batteryTemp.Text = $"{command.BatTemperature:F1} °C";
                            _batteryVolt.Text = $"{command.BatVoltage:F2} V";
                            _timeToOff.Text = $"{command.TimeToPowerOff}";
                            _gainPicker.SelectedIndex = command.Gain;
                            _squawkSwitch.IsToggled = IsFlagRaised(command.Flags, StatusFlags.Squawk);
                            _usbCompliantSwitch.IsToggled =
                                IsFlagRaised(command.Flags, StatusFlags.USB_Compliant);
                            _cdPolarityReversedSwitch.IsToggled =
                                IsFlagRaised(command.Flags, StatusFlags.CDPolarityReversed);
                            _sensitivityPicker.SelectedIndex =
                                IsFlagRaised(command.Flags, StatusFlags.HighSensitivity) ? 1 : 0;
                            _errorBit0.IsChecked =
                                IsFlagRaised(command.Errors, ErrorFlags.PCRxOverrun);
                            _errorBit1.IsChecked =
                                IsFlagRaised(command.Errors, ErrorFlags.PCRxError);
                            _errorBit2.IsChecked =
                                IsFlagRaised(command.Errors, ErrorFlags.HartRxOverrun);
                            _errorBit3.IsChecked =
                                IsFlagRaised(command.Errors, ErrorFlags.HartRxError);
                            _errorBit4.IsChecked =
                                IsFlagRaised(command.Errors, ErrorFlags.BluetoothError);
                            _errorBit5.IsChecked =
                                IsFlagRaised(command.Errors, ErrorFlags.UnexpectedResetByWatchdog);
                        }
                        finally
                        {
                            _switchActionsEnabled = true;
                        }

                        break;

                    case Command_di command:
                        _preambles.Text = $"{command.StatPreambles}";
                        _lostFrames.Text = $"{command.StatLostFrames}";
                        break;
                }
            });
        }

        /// <summary>
        /// Commands the runner on canceled.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="commandEventArgs">The <see cref="CommandEventArgs"/> instance containing the event data</param>
        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();

            Device.BeginInvokeOnMainThread(() =>
            {
                _commandDescriptionLabel.IsVisible = false;
                _commandExecutorIndicator.IsRunning = false;
                _commandExecutorIndicator.IsVisible = false;
            });
        }

        /// <summary>
        /// Commands the runner on begin.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="executeEventArgs">The <see cref="ExecuteEventArgs"/> instance containing the event data</param>
        private void CommandsRunnerOnBegin(object sender, ExecuteEventArgs executeEventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _commandExecutorIndicator.IsVisible = true;
                _commandExecutorIndicator.IsRunning = true;
                _commandDescriptionLabel.IsVisible = true;
            });
        }

        /// <summary>
        /// Commands the runner on end.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="executeEventArgs">The <see cref="ExecuteEventArgs"/> instance containing the event data</param>
        private void CommandsRunnerOnEnd(object sender, ExecuteEventArgs executeEventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _commandExecutorIndicator.IsRunning = false;
                _commandExecutorIndicator.IsVisible = false;
                _commandDescriptionLabel.IsVisible = false;
            });
        }

        /// <summary>
        /// Gets the read commands.
        /// </summary>
        /// <param name="modem">The modem.</param>
        /// <returns>The list of read commands</returns>
        private IEnumerable<ICommand> GetReadCommands(IModem modem)
        {
            yield return new Command_dm(modem);
            yield return new Command_dv(modem);
            yield return new Command_di(modem);
        }

        private void OnReadButtonClicked(object sender, EventArgs args)
        {
            _tokenSource = new CancellationTokenSource();
            _commandsRunner.Execute(GetReadCommands(_modem), _tokenSource.Token);
        }

        private void OnResetToFactoryButtonClicked(object sender, EventArgs args)
        {
            _tokenSource = new CancellationTokenSource();
            ICommand command1 = new Command_df(_modem);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private void OnResetErrorsButtonClicked(object sender, EventArgs args)
        {
            _tokenSource = new CancellationTokenSource();
            ICommand command1 = new Command_dx(_modem);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private void OnSetTimeToOffButtonClicked(object sender, EventArgs args)
        {
            _tokenSource = new CancellationTokenSource();
            var time = ushort.Parse(_timeToOff.Text);
            ICommand command1 = new Command_ds(_modem, time);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private void OnSetPowerOffButtonClicked(object sender, EventArgs args)
        {
            _tokenSource = new CancellationTokenSource();
            ICommand command1 = new Command_da(_modem);
            _commandsRunner.Execute(new[] { command1 }, _tokenSource.Token);
        }

        /// <summary>
        /// Creates a label.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The label</returns>
        internal static Label CreateLabel(string text = "???")
        {
            return new Label
            {
                Text = text,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Creates a switch.
        /// </summary>
        /// <param name="onToggled">The action invoked when the switch is toggled.</param>
        /// <returns>The switch</returns>
        private Switch CreateSwitch(Action<Switch> onToggled = null)
        {
            var switchView = new Switch
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            switchView.Toggled += (sender, args) =>
            {
                if (_switchActionsEnabled)
                {
                    onToggled?.Invoke(switchView);
                }
            };
            return switchView;
        }

        private void OnSquawkStatusChanged(Switch s)
        {
            _tokenSource = new CancellationTokenSource();
            ICommand command1 = s.IsToggled
                ? (ICommand)new Command_dq(_modem)
                : new Command_dw(_modem);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private void OnTimeToOffTextChanged(object sender, TextChangedEventArgs __)
        {
            _setTimeToOffButton.IsEnabled = IsTextValidPowerOffTime(_timeToOff.Text);
        }

        internal static bool IsTextValidPowerOffTime(string text) =>
            ushort.TryParse(
                text.ToInvariant(),
                NumberStyles.Number,
                CultureInfo.InvariantCulture,
                out ushort timeToOff)
            && !(timeToOff > 60);

        private void OnUsbCompliantStatusChanged(Switch s)
        {
            _tokenSource = new CancellationTokenSource();
            ICommand command1 = s.IsToggled
                ? (ICommand)new Command_du(_modem)
                : new Command_dt(_modem);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private void OnCdPolarityReversedStatusChanged(Switch s)
        {
            _tokenSource = new CancellationTokenSource();
            ICommand command1 = !s.IsToggled
                ? (ICommand)new Command_do(_modem)
                : new Command_dp(_modem);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private void OnSensitivityPickerChanged(object sender, EventArgs args)
        {
            _tokenSource = new CancellationTokenSource();
            var sensitivity = _sensitivityPicker.SelectedIndex == 1;
            ICommand command1 = new CommandSensitivity(_modem, sensitivity);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private void OnGainPickerChanged(object sender, EventArgs args)
        {
            _tokenSource = new CancellationTokenSource();
            var gain = _gainPicker.SelectedIndex;
            ICommand command1 = new CommandGain(_modem, gain);
            ICommand command2 = new Command_dv(_modem);
            _commandsRunner.Execute(new[] { command1, command2 }, _tokenSource.Token);
        }

        private CheckBox CreateCheckBox(Action<CheckBox> onToggled = null)
        {
            var checkBox = new CheckBox
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.CheckedChanged += (sender, args) =>
            {
                if (_switchActionsEnabled)
                {
                    onToggled?.Invoke(checkBox);
                }
            };
            return checkBox;
        }

        /// <summary>
        /// Determines whether flag is raised or not
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <param name="mask">The mask.</param>
        /// <returns><c>true</c> if flag is raised; otherwise <c>false</c></returns>
        internal static bool IsFlagRaised(ushort flags, System.Enum mask)
        {
            return (flags & Convert.ToUInt16(mask)) != 0;
        }
    }
}
