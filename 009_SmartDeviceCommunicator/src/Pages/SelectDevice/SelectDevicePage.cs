/*
 * Lets the user find HART devices reachable through a modem and open one of them. Pressing the
 * search button saves the scan options and builds a lazy sequence of command transactions:
 * Command0 plus Command13 for each poll address in a range, or Command11 plus Command13 for one
 * tag. It hands that sequence to an ICommandsRunner along with a fresh cancellation token. The
 * runner's Begin and End events drive a Stateless machine whose Searching and ReadyForSearch
 * states toggle the progress indicator and buttons, and each executed transaction adds a
 * FoundDevice to the bound list. Runner handlers are attached in OnAppearing and detached in
 * OnDisappearing, which also cancels any running search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.Commands;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Modules;
using SmartDeviceCommunicator.Pages.BtmConfig;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Runner;
using Stateless;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    public class SelectDevicePage : ContentPage
    {
        private readonly IModem _modem;
        private readonly Func<Device, TabbedFunctionsPage> _tabbedPageFact;
        private readonly Func<IModem, BtmConfigPage> _hubcConfigPageFact;
        /// <summary>
        /// Bound as the ListView ItemsSource, so every FoundDevice added from CommandExecuted
        /// appears as a row; it is cleared on each appearance and before each scan.
        /// </summary>
        private readonly ObservableCollection<FoundDevice> _discoveredHartDevices = new ObservableCollection<FoundDevice>();

        private ICommandsRunner _commandsRunner;

        /// <summary>
        /// Null until the first scan or modem-config tap, each of which replaces it; it is
        /// cancelled on leaving the page, on the runner's Canceled event and when a supported
        /// device is picked.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Holds Unknown, ReadyForSearch and Searching; its entry actions are the only place the
        /// search button and indicator are switched between idle and busy.
        /// </summary>
        private StateMachine<State, Trigger> _stateMachine;

        private StackLayout _indicatorlayout;
        private readonly ActivityIndicator _activityIndicator = new ActivityIndicator() { HorizontalOptions = LayoutOptions.End };
        private readonly Label _label = new Label { VerticalOptions = LayoutOptions.Center };
        private readonly Button _scanHartDevicesButton = new Button { Text = AppResources.DiscoverHartDevices, VerticalOptions = LayoutOptions.End, IsVisible = true };
        private readonly Button _openModemConfig = new Button { Text = "Open BT Modem Config", VerticalOptions = LayoutOptions.End };

        private readonly CheckBox _secondaryMasterCheckBox = new CheckBox { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
        private readonly RadioButton _scanByAddrRadioBtn = new RadioButton { IsChecked = true, GroupName = "groupName" };
        private readonly RadioButton _scanByTagRadioBtn = new RadioButton { GroupName = "groupName" };
        /// <summary>
        /// Both range boxes accept only whole numbers below 64, enforced by the validation behavior
        /// added in CreateByteTextBox.
        /// </summary>
        private readonly NumericTextBox _startAddr = CreateByteTextBox();
        private readonly NumericTextBox _endAddr = CreateByteTextBox();
        private readonly Entry _scanTagEntry = new Entry
        {
            Placeholder = "TAG",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = false
        };


        public SelectDevicePage(IModem modem,
            Func<Page, ISingleCommandRunner> singleCommandRunner,
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner,
            Func<Device, TabbedFunctionsPage> tabbedPageFact,
            Func<IModem, BtmConfigPage> hubcConfigPageFact)
        {
            _modem = modem;
            _tabbedPageFact = tabbedPageFact;
            _hubcConfigPageFact = hubcConfigPageFact;
            // The single-command runner is created for this page and wrapped by the commands
            // runner; the page listens only to the wrapper's events.
            _commandsRunner = commandsRunner(singleCommandRunner(this));

            // The state machine must exist before the Fire below, and the view must exist before
            // OnReadyForSearch touches its controls.
            InitStateMachine();
            InitializeView();

            // byte.TryParse with default styles accepts leading white space, so a stored 5 shown
            // as "   5" still parses as 5 in the click handler and the button check.
            _startAddr.Text = $"   {AppSettings.ScanFrom}";
            _endAddr.Text = $"   {AppSettings.ScanTo}";
            _scanTagEntry.Text = AppSettings.ScanTag;
            // Applied after InitializeView so the CheckedChanged handlers wired there update which
            // inputs are enabled.
            _scanByTagRadioBtn.IsChecked = AppSettings.ScanByTag;
            _secondaryMasterCheckBox.IsChecked = !AppSettings.PrimaryMaster;

            // Moves Unknown to ReadyForSearch, whose entry action queues OnReadyForSearch on the
            // main thread.
            _stateMachine.Fire(Trigger.ReadyToSearch);
        }

        protected override void OnAppearing()
        {
            _discoveredHartDevices.Clear();
            // Paired with the removals in OnDisappearing so handlers are not attached twice when
            // the page reappears.
            _commandsRunner.Begin += CommandsRunnerOnBegin;
            _commandsRunner.End += CommandsRunnerOnEnd;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.PreExecute += CommandsRunnerOnPreExecute;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _commandsRunner.Begin -= CommandsRunnerOnBegin;
            _commandsRunner.End -= CommandsRunnerOnEnd;
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _commandsRunner.PreExecute -= CommandsRunnerOnPreExecute;
            // Stops a scan still running when the user navigates away.
            _tokenSource?.Cancel();

            // Returns Searching to ReadyForSearch; in ReadyForSearch the trigger is configured as
            // ignored, so it does nothing there.
            _stateMachine.Fire(Trigger.ReadyToSearch);
            base.OnDisappearing();
        }

        private void InitializeView()
        {
            Title = AppResources.DeviceSelection;

            _indicatorlayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { _label, _activityIndicator },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            var paireddevices = new ListView
            {
                ItemsSource = _discoveredHartDevices,
                ItemTemplate = new DataTemplate(typeof(CustomCell)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
                HasUnevenRows = true,
                Header = new StackLayout
                {
                    Padding = new Thickness(5, 10, 5, 10),
                    BackgroundColor = Color.FromHex("#cccccc"),
                    Children = { new Label { Text = AppResources.FoundHartDevices } }
                }
            };

            // Each row shows the bound FoundDevice's Type and Manufacturer through CustomCell's
            // bindable properties.
            paireddevices.ItemTemplate.SetBinding(CustomCell.TypeProperty, "Type");
            paireddevices.ItemTemplate.SetBinding(CustomCell.ManufacturerProperty, "Manufacturer");
            paireddevices.ItemSelected += (sender, arg) =>
            {
                // ItemSelected also fires with null when the selection is cleared; that case is
                // skipped.
                if (arg.SelectedItem != null)
                {
                    PaireddevicesOnItemSelected(arg.SelectedItem);
                }
            };

            _scanHartDevicesButton.Clicked += async (sender, args) =>
            {
                AppSettings.PrimaryMaster = !_secondaryMasterCheckBox.IsChecked;
                AppSettings.ScanByTag = _scanByTagRadioBtn.IsChecked;
                AppSettings.ScanTag = _scanTagEntry.Text;
                // The range is stored only if both boxes parse below 64; otherwise the previous
                // saved range is kept and used below.
                if (byte.TryParse(_startAddr.Text, out byte from) && byte.TryParse(_endAddr.Text, out byte to) && from < 64 && to < 64)
                {
                    AppSettings.ScanFrom = from;
                    AppSettings.ScanTo = to;
                }

                // Options are persisted before the tag check below, so an empty tag is still
                // saved.
                await AppSettings.SaveAsync();

                // Tag mode with an empty tag ends here without starting a search.
                if (AppSettings.ScanByTag && string.IsNullOrEmpty(AppSettings.ScanTag))
                {
                    return;
                }

                // A new token per scan, so cancelling an earlier search does not stop this one.
                _tokenSource = new CancellationTokenSource();
                _discoveredHartDevices.Clear();
                // Both builders are iterators, so transactions are created as the runner
                // enumerates them. Example: a range of 3 to 5 yields three transactions, for
                // addresses 3, 4 and 5.
                IEnumerable<ICommand> commands = AppSettings.ScanByTag ? CreateSearchCommands(AppSettings.ScanTag) : CreateSearchCommands(AppSettings.ScanFrom, AppSettings.ScanTo);
                // During this await the runner's Begin and End events move the state machine to
                // Searching and back.
                await _commandsRunner.Execute(commands, _tokenSource.Token);
            };

            _openModemConfig.Clicked += async (sender, args) =>
            {
                _tokenSource = new CancellationTokenSource();
                await Navigation.PushAsync(_hubcConfigPageFact(_modem));
            };

            StackLayout scanByAddrGrid;
            StackLayout scanByTag;

            var secondaryMasterCheckBox = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    _secondaryMasterCheckBox,
                    new Label { Text = "As 'Secondary Master'", VerticalOptions = LayoutOptions.Center }
                }
            };

            scanByAddrGrid = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    _scanByAddrRadioBtn,
                    new Label { Text = "Scan by addr", VerticalOptions = LayoutOptions.Center },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            _startAddr,
                            new Label { Text = " - ", VerticalOptions = LayoutOptions.Center },
                            _endAddr
                        }
                    }
                }
            };

            scanByTag = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    _scanByTagRadioBtn,
                    new Label { Text = "Scan by TAG", VerticalOptions = LayoutOptions.Center },
                    _scanTagEntry
                }
            };

            // Address boxes are editable only in address mode and the tag entry only in tag mode.
            _scanByAddrRadioBtn.CheckedChanged += (s, a) =>
            {
                _startAddr.IsEnabled = _scanByAddrRadioBtn.IsChecked;
                _endAddr.IsEnabled = _scanByAddrRadioBtn.IsChecked;
                _scanTagEntry.IsEnabled = !_scanByAddrRadioBtn.IsChecked;
            };

            // Only the tag radio is wired here; both radios share a group name, so switching modes
            // changes this one as well.
            _scanByTagRadioBtn.CheckedChanged += EvaluateSearchBtnEnabled;

            // Search is allowed for a non-empty tag, or for an address range where both ends parse
            // below 64 and from does not exceed to. Example: 5 to 3 disables the button, 3 to 5
            // enables it.
            void EvaluateSearchBtnEnabled(object sender, EventArgs e)
            {
                _scanHartDevicesButton.IsEnabled = (_scanByTagRadioBtn.IsChecked && !string.IsNullOrEmpty(_scanTagEntry.Text)) ||
                                                   (_scanByAddrRadioBtn.IsChecked &&
                                                   byte.TryParse(_startAddr.Text, out byte from) && byte.TryParse(_endAddr.Text, out byte to) &&
                                                   !(from > to) && to < 64);
            }

            _scanTagEntry.TextChanged += EvaluateSearchBtnEnabled;
            // Wrapped in lambdas to match the TextChanged handler signature.
            _startAddr.TextChanged += (sender, e) => EvaluateSearchBtnEnabled(sender, e);
            _endAddr.TextChanged += (sender, e) => EvaluateSearchBtnEnabled(sender, e);

            var settingsGrid = FormsHelper.CreateGroup(secondaryMasterCheckBox, scanByAddrGrid, scanByTag);
            // Options start collapsed; the tap on optionsLabel shows or hides them.
            settingsGrid.IsVisible = false;

            // Index 0 is shown while collapsed, index 1 while expanded.
            var labels = new[] { "▲ Options", "▼ Collapse" };
            var optionsLabel = new Label
            {
                Text = labels[0]
            };
            var tapGestureRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            optionsLabel.GestureRecognizers.Add(tapGestureRecognizer);
            tapGestureRecognizer.Tapped += (s, a) =>
            {
                settingsGrid.IsVisible = !settingsGrid.IsVisible;
                optionsLabel.Text = settingsGrid.IsVisible ? labels[1] : labels[0];
            };

            View showOptionsGrid = FormsHelper.CreateGroup(optionsLabel, settingsGrid);
            showOptionsGrid.VerticalOptions = LayoutOptions.End;


            Content = new StackLayout
            {
                Children =
                {
                    _indicatorlayout,
                    paireddevices,
                    new StackLayout
                    {
                        Padding = new Thickness(5, 10, 5, 10),
                        Children = { showOptionsGrid, _scanHartDevicesButton, _openModemConfig },
                        VerticalOptions = LayoutOptions.End
                    }
                },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }

        private static NumericTextBox CreateByteTextBox()
        {
            var textbox = new NumericTextBox
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric
            };
            // The box is valid only when its text, read with invariant culture, parses as a byte
            // below 64; for example "63" passes and "64" fails.
            textbox.Behaviors.Add(new CustomValidationBehavior(s => byte.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out byte result) && result < 64));
            return textbox;
        }

        private void InitStateMachine()
        {
            _stateMachine = new StateMachine<State, Trigger>(State.Unknown);

            // DoSearch before the first ReadyToSearch is ignored instead of moving to Searching.
            _stateMachine.Configure(State.Unknown).Ignore(Trigger.DoSearch).Permit(Trigger.ReadyToSearch, State.ReadyForSearch);
            // Searching configures no DoSearch transition, and Stateless throws for triggers that
            // are neither permitted nor ignored, so a second Begin while searching would throw.
            _stateMachine.Configure(State.Searching).Permit(Trigger.ReadyToSearch, State.ReadyForSearch).OnEntry(() => Xamarin.Forms.Device.BeginInvokeOnMainThread(OnSearching));
            // Entry actions are posted to the main thread, so the UI changes run there whichever
            // thread fires the trigger.
            _stateMachine.Configure(State.ReadyForSearch).Permit(Trigger.DoSearch, State.Searching).Ignore(Trigger.ReadyToSearch).OnEntry(() => Xamarin.Forms.Device.BeginInvokeOnMainThread(OnReadyForSearch));
        }

        private void OnReadyForSearch()
        {
            _indicatorlayout.IsVisible = false;
            _activityIndicator.IsVisible = false;
            _activityIndicator.IsRunning = false;
            _label.IsVisible = false;
            // Enables search without re-checking the fields; later text or radio changes re-run
            // EvaluateSearchBtnEnabled.
            _scanHartDevicesButton.IsEnabled = true;
            // The modem config button is hidden in demo mode and shown otherwise.
            _openModemConfig.IsVisible = !DemoMode.Enabled;
            _openModemConfig.IsEnabled = true;
        }

        private void OnSearching()
        {
            _scanHartDevicesButton.IsEnabled = false;
            _openModemConfig.IsEnabled = false;
            _indicatorlayout.IsVisible = true;
            _activityIndicator.IsVisible = true;
            _activityIndicator.IsRunning = true;
            _label.IsVisible = true;
        }

        private void CommandsRunnerOnPreExecute(object sender, ExecuteEventArgs executeEventArgs)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                // Assumes every current command is a MultipleCommandTransaction, which holds for
                // both CreateSearchCommands builders; the label shows that transaction's device
                // poll address.
                _label.Text = $"{AppResources.SearchOnAddress}: {((MultipleCommandTransaction) executeEventArgs.CurrentCommand).Device.PollAddress}";
            });
        }

        private void PaireddevicesOnItemSelected(object selectedItem)
        {
            // Clears the busy indicator directly, without firing a trigger on the state machine.
            _activityIndicator.IsRunning = false;
            _label.IsVisible = false;
            _activityIndicator.IsVisible = false;
            _indicatorlayout.IsVisible = false;
            Device device = ((FoundDevice)selectedItem).Device;

            if (device.IsBrasatraDevice())
            {
                // The running scan is cancelled before leaving for the device's functions page.
                if (!_tokenSource.IsCancellationRequested)
                {
                    _tokenSource.Cancel();
                }
                try
                {
                    // The returned task is not awaited, so this catch covers only exceptions
                    // thrown synchronously by the factory or the push call; they are logged with
                    // the full exception message.
                    Navigation.PushAsync(_tabbedPageFact(device));
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILog>().Error("DUPA", ex.GetFullExceptionMessage());
                }
            }
            else
            {
                // Devices for which IsBrasatraDevice returns false only produce an alert, and the
                // page stays open.
                DisplayAlert(AppResources.NotSupportedDevice, AppResources.ApplicationSupportsOnlyBrasatraDevices, AppResources.Ok);
            }
        }

        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            // A cancellation reported by the runner is mirrored onto this page's token.
            _tokenSource.Cancel();
        }

        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                // Runs on the main thread because it changes the collection bound to the ListView.
                var multipleCommandTransaction = (MultipleCommandTransaction)commandEventArgs.Command;
                Device device = multipleCommandTransaction.Device;
                // Commands[1] is the Command13 in both builders, so the row's Tag comes from that
                // reply.
                _discoveredHartDevices.Add(new FoundDevice(device) { Tag = (multipleCommandTransaction.Commands[1] as Command13).Tag});
            });
        }

        private void CommandsRunnerOnEnd(object sender, ExecuteEventArgs executeEventArgs)
        {
            // Returns the page to ReadyForSearch when the runner finishes.
            _stateMachine.Fire(Trigger.ReadyToSearch);
        }

        private void CommandsRunnerOnBegin(object sender, ExecuteEventArgs executeEventArgs)
        {
            // Switches to Searching when the runner starts, which disables search and modem
            // config.
            _stateMachine.Fire(Trigger.DoSearch);
        }

        private IEnumerable<ICommand> CreateSearchCommands(byte from, byte to)
        {
            // If from exceeds to nothing is yielded; with to below 64, as the click handler stores
            // it, the byte counter cannot wrap.
            for (byte addr = from; addr <= to; addr++)
            {
                var device = new Device(addr);
                var command0 = new Command0(device);
                var command13 = new Command13(device);
                yield return new MultipleCommandTransaction(_modem, device, command0, command13);
            }
        }

        private IEnumerable<ICommand> CreateSearchCommands(string tag)
        {
            // A tag search yields exactly one transaction, built on a Device created without an
            // address and using Command11 with the tag.
            var device = new Device();
            var command11 = new Command11(device, tag);
            var command13 = new Command13(device);
            yield return new MultipleCommandTransaction(_modem, device, command11, command13);
        }
    }
}
