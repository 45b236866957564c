/*
 * Shows a HART device's primary variable, percent of range and loop current, and offers buttons
 * that each send one command to the device. When the page appears it subscribes to the commands
 * runner and starts it with a Command3 and a Command2 transaction. Each CommandExecuted event
 * copies those two commands' values into labels on the main thread. Each button builds one
 * command, wraps it in a long-frame transaction as primary master and shows it on a modal
 * CommandsRunningPage. OnDisappearing unsubscribes and cancels the token, so OnAppearing and
 * OnDisappearing must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Hart.CommandTransaction;
using Hart.MptSpecific;
using Hart.MptSpecific.Commands;
using Hart.Universal;
using Hart.Universal.Commands;
using Hart.Universal.Statuses;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Pages.CommandsRunning;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.Variables
{
    public class CommonPracticeFunctionsPage : ContentPage
    {
        /// <summary>
        /// Fixed-point format with three decimals, for example 4.0 shows as "4.000".
        /// </summary>
        private const string Format = "F3";
        private readonly IModem _modem;
        private readonly Device _device;
        private readonly Func<IEnumerable<ICommand>, CommandsRunningPage> _commandsRunningPageFact;
        /// <summary>
        /// Built once in the constructor and reused across appearances of the page.
        /// </summary>
        private ICommandsRunner _commandsRunner;
        /// <summary>
        /// A new source is made on every appearance and cancelled on disappearing or when the
        /// runner reports cancellation.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// The event handler reads _command3 and _command2 directly, so they must be the same
        /// instances that are wrapped in these transactions.
        /// </summary>
        private readonly ICommand[] _commands;
        private readonly Command3 _command3;
        private readonly Command2 _command2;
        /// <summary>
        /// Never reset, so the current entry is prefilled at most once in the page's lifetime, on
        /// the first executed event.
        /// </summary>
        private bool _didOnce;

        private readonly Label _pv = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _current = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _por = new Label { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

        private readonly Button _pvzero = new Button
        {
            Text = AppResources.DoPvZero,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        private readonly Button _setLowerRangeButton = new Button
        {
            Text = AppResources.Set,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        private readonly Button _setUpperRangeButton = new Button
        {
            Text = AppResources.Set,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        private readonly Entry _enterCurrentValue = new Entry
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Keyboard.Numeric,
            Behaviors =
            {
                new CustomValidationBehavior(s =>
                {
                    // This is the same ToInvariant and invariant-culture parse that
                    // SetFixedCurrentOnClicked repeats, so the two must stay in step. For example,
                    // "12.5" is accepted and "abc" marks the entry invalid.
                    float f;
                    return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out f);
                })
            }
        };

        private readonly Button _setFixedCurrent = new Button
        {
            Text = AppResources.Set,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        /// <summary>
        /// Starts disabled; OnAppearing enables it only when the fixed-output flag is set.
        /// </summary>
        private readonly Button _exitFixedCurrentMode = new Button
        {
            Text = AppResources.Exit,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = false
        };

        private readonly Button _revertInputCalibration = new Button
        {
            Text = AppResources.Undo,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        private readonly Button _revertOutputCalibration = new Button
        {
            Text = AppResources.Undo,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        private readonly Button _returnToFactorySettings = new Button
        {
            Text = AppResources.Undo,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

    public CommonPracticeFunctionsPage(
            IModem modem,
            Device device,
            Func<Page, ISingleCommandRunner> singleCommandRunner, 
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner, 
            Func<IEnumerable<ICommand>, CommandsRunningPage> commandsRunningPageFact)
        {
            _modem = modem;
            _device = device;
            _commandsRunningPageFact = commandsRunningPageFact;

            // _device must already be assigned here because GetView calls _device.IsMpt() to
            // choose a row label.
            Content = GetView();
            _command3 = new Command3(device);
            _command2 = new Command2(device);
            _commands = new ICommand[]
            {
                new HartLongCommandTransaction(modem, _command3, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _command2, AppSettings.PrimaryMaster)
            };
            // The page itself is handed to the single-command runner factory, and the result is
            // wrapped by the multi-command runner factory.
            InitCommandsRunner(singleCommandRunner, commandsRunner);
        }

        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
            // Events may arrive off the UI thread, so all label changes are marshalled to the main
            // thread.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                // For example, a Pv of 12.3456 shows as "12.346 [unit]", where the bracket holds
                // PvUnit's string form.
                _pv.Text = _command3.Pv.ToString(Format) + string.Format(" [{0}]", _command3.PvUnit);
				_por.Text = _command2.PercentOfRange.ToString(Format) + " [%]";
                _current.Text = _command3.Current.ToString(Format) + " [mA]";
                if (!_didOnce)
                {
                    // If the device is already in fixed-current mode at the first update, the
                    // entry is prefilled with the measured current, using default ToString rather
                    // than Format.
                    if (IsOutputFixedFlagSet(_device))
                        _enterCurrentValue.Text = _command3.Current.ToString();
					_didOnce = true;
                }
            });
        }

        protected override void OnAppearing()
        {
            // Handlers are attached before Execute so the first executed or cancelled event is not
            // missed.
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            _tokenSource = new CancellationTokenSource();
            _commandsRunner.Execute(_commands, _tokenSource.Token);
            // The flag is read once from the status stored at this moment; nothing in this page
            // re-enables or disables the Exit button when later responses arrive.
            var iscurrentfixed = IsOutputFixedFlagSet(_device);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _exitFixedCurrentMode.IsEnabled = iscurrentfixed);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            // Cancelling stops the running Command3/Command2 transactions; the next OnAppearing
            // creates a fresh token source.
            _tokenSource.Cancel();
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press. The page is popped only if the user answers
            // Yes to the fixed-current warning. Returning false lets the default back navigation
            // run.
            if (IsOutputFixedFlagSet(_device))
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await DisplayAlert(AppResources.Alert, AppResources.DeviceIsInFixedCurrentMode, AppResources.Yes,
                        AppResources.No))
                    {
                        base.OnBackButtonPressed();
                        await Navigation.PopAsync();
                    }
                });
                return true;
            }
            return false;
        }

        private bool IsOutputFixedFlagSet(Device device)
        {
            // The parameter is ignored: the check always reads _device. The result is true if the
            // PrimaryVariableAnalogOutputFixed bit is set in the last stored field-device status.
            return (_device.FieldDeviceStatus.Value & FieldDeviceStatusFlags.PrimaryVariableAnalogOutputFixed) != 0;
        }

        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            // A runner-side cancellation also cancels this page's token, so the running
            // transactions stop with it.
            _tokenSource.Cancel();
        }

        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _commandsRunner = commandsRunner(singleCommandRunner(this));
        }

        private View GetView()
        {
            _pvzero.Clicked += PvzeroOnClicked;
            _setLowerRangeButton.Clicked += SetLowerRangeButtonOnClicked;
            _setUpperRangeButton.Clicked += SetUpperRangeButtonOnClicked;
            _setFixedCurrent.Clicked += SetFixedCurrentOnClicked;
            _exitFixedCurrentMode.Clicked += ExitFixedCurrentModeOnClicked;
            _revertInputCalibration.Clicked += RevertInputCalibrationOnClicked;
            _revertOutputCalibration.Clicked += RevertOutputCalibrationOnClicked;
            _returnToFactorySettings.Clicked += ReturnToFactorySettingsOnClicked;

            var tableView = new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true
            };

            // Each tuple pairs a row caption with the view shown beside it.
            var grid1 = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.PrimaryVariable + ":", _pv),
                new Tuple<string, View>(AppResources.PoR + ":", _por),
                new Tuple<string, View>(AppResources.Current + ":", _current)
            });

            var grid2 = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.PvZero, _pvzero),
                new Tuple<string, View>(AppResources.LowerRangeSetAcrossCurrentPressure, _setLowerRangeButton),
                new Tuple<string, View>(AppResources.UpperRangeSetAcrossCurrentPressure, _setUpperRangeButton)
            });

            var grid3 = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.CurrentValue, _enterCurrentValue),
                new Tuple<string, View>(AppResources.SetFixedMode, _setFixedCurrent),
                new Tuple<string, View>(AppResources.ExitFixedMode, _exitFixedCurrentMode)
            });

           // The label for the full-undo row depends on device type, but both variants send
           // Command138 with UndoType.UndoAll.
           var titel = _device.IsMpt() ? AppResources.AllSettings : AppResources.ZeroCalibration;
           var grid4 = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(titel, _returnToFactorySettings),
                new Tuple<string, View>(AppResources.SensorCalibration, _revertInputCalibration),
                new Tuple<string, View>(AppResources.AnalogOutputCalibration, _revertOutputCalibration)
            });

            tableView.Root = new TableRoot
            {
                new TableSection(AppResources.Variables)
                {
                    new ViewCell
                    {
                        View = grid1
                    }
                },
                new TableSection(AppResources.Functions)
                {
                    new ViewCell
                    {
                        View = grid2
                    }
                },
                new TableSection(AppResources.FixedCurrentMode)
                {
                    new ViewCell
                    {
                        View = grid3
                    }
                },
                new TableSection("Powrót do ustawień fabrycznych")
                {
                    new ViewCell
                    {
                        View = grid4
                    }
                }
            };

            return tableView;
        }

        private async void RevertInputCalibrationOnClicked(object sender, EventArgs e)
        {
            await DoUndoCommand(UndoType.UndoSensorTrim);
        }

        private async void RevertOutputCalibrationOnClicked(object sender, EventArgs e)
        {
            await DoUndoCommand(UndoType.UndoAnalogOutputTrim);
        }

        private async void ReturnToFactorySettingsOnClicked(object sender, EventArgs e)
        {
            await DoUndoCommand(UndoType.UndoAll);
        }

        /// <summary>
        /// All three undo buttons come through here, differing only in the UndoType passed to
        /// Command138.
        /// </summary>
        private async Task DoUndoCommand(UndoType undoType)
        {
            var command = new Command138(_device, undoType);
            await DoCommands(command);
        }

        private async void ExitFixedCurrentModeOnClicked(object sender, EventArgs eventArgs)
        {
            // The Exit button sends Command40 with a current value of 0.
            var command = new Command40(_device, 0);
            await DoCommands(command);
        }

        private async void SetFixedCurrentOnClicked(object sender, EventArgs eventArgs)
        {
            // The entry's validation behaviors are checked first, so float.Parse below sees only
            // text the validator accepted.
            if (_enterCurrentValue.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid))
            {
                // Same ToInvariant and invariant-culture conversion as the validator, so accepted
                // text parses the same way here.
                var value = float.Parse(_enterCurrentValue.Text.ToInvariant(), CultureInfo.InvariantCulture);
                var command = new Command40(_device, value);
                await DoCommands(command);
            }
            else
            {
                await DisplayAlert(AppResources.Alert, AppResources.EnterCorrectCurrentValue, AppResources.Ok);
            }
        }

        private async void SetUpperRangeButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // No value is passed; the row caption describes setting the range from the current
            // pressure.
            var command = new Command36(_device);
            await DoCommands(command);
        }

        private async void SetLowerRangeButtonOnClicked(object sender, EventArgs eventArgs)
        {
            var command = new Command37(_device);
            await DoCommands(command);
        }

        private async void PvzeroOnClicked(object sender, EventArgs eventArgs)
        {
            var command = new Command43(_device);
            await DoCommands(command);
        }

        /// <summary>
        /// Select is lazy, so the transactions are created only when the CommandsRunningPage
        /// factory enumerates them. The modal's bool result is awaited and then discarded.
        /// </summary>
        private async Task DoCommands(params HartCommand[] commands)
        {
            var transactions = commands.
                Select(c => new HartLongCommandTransaction(_modem, c, AppSettings.PrimaryMaster));

            await _commandsRunningPageFact(transactions).ShowModalAsync<CommandsRunningPage, bool>();
        }
    }
}
