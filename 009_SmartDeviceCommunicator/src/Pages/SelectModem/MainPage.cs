/*
 * Drives the modem selection screen: a Stateless state machine tracks whether Bluetooth is off, on
 * or discovering, and each state's entry action rebuilds or updates the page on the main thread.
 * Adapter events, subscribed only while the page is visible, become triggers, and found devices
 * flow into one observable list that the ListView shows. Choosing a device cancels discovery,
 * connects through a modal ReconnectPage when needed, saves it as the last used modem and opens
 * the device selection page. Demo mode skips the connection and opens that page directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Plugin.Toast;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.SelectDevice;
using SmartDeviceCommunicator.Runner;
using Stateless;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.SelectModem
{
    public class MainPage : ContentPage
    {
        /// <summary>
        /// Called on each navigation to get the device selection page that is pushed.
        /// </summary>
        private readonly Func<SelectDevicePage> _selectDevicePageFactory;
        private readonly IBluetoothAdapter _bluetoothAdapter;
        private readonly IBluetoothConnection _bluetoothConnection;
        /// <summary>
        /// Starts in Unknown, so the first trigger, fired from OnAppearing, picks the first layout.
        /// Stateless throws for a trigger the current state neither permits nor ignores, for
        /// example DiscoveryStarted while in BluetoothOff.
        /// </summary>
        private readonly StateMachine<State, Trigger> _stateMachine;

        /// <summary>
        /// Shared list behind the ListView: FoundDevice events add to it, OnAppearing seeds it with
        /// the last used modem, and DoDiscovery empties it before each search.
        /// </summary>
        private readonly ObservableCollection<GenericBtDevice> _discoveredBtDevices =
            new ObservableCollection<GenericBtDevice>();

        private ListView _pairedDevices;
        private Button _turnBtOnButton;
        private Button _doDiscoveryButton;
        private Button _enterDemoButton;
        private readonly Label _devicesListLabel = new Label { Text = AppResources.NearBluetoothDevices };
        private readonly Label _activityLabel = new Label { IsVisible = false };
        private readonly ActivityIndicator _activityIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.End,
            IsVisible = false,
            IsRunning = false
        };

        public MainPage(Func<SelectDevicePage> selectDevicePageFactory)
        {
            // Platform implementations come from the Xamarin.Forms DependencyService; the
            // constructor itself only receives the page factory.
            _bluetoothAdapter = DependencyService.Get<IBluetoothAdapter>();
            _bluetoothConnection = DependencyService.Get<IBluetoothConnection>();
            _selectDevicePageFactory = selectDevicePageFactory;
            _stateMachine = new StateMachine<State, Trigger>(State.Unknown);

            _stateMachine.Configure(State.Unknown)
                .Permit(Trigger.BluetoothTurnedOn, State.BluetoothOn)
                .Permit(Trigger.BluetoothTurnedOff, State.BluetoothOff);

            // Re-entering BluetoothOn on DiscoveryEnded or BluetoothTurnedOn runs OnBluetoothOn
            // again, which restores the list layout and hides the activity indicator.
            _stateMachine.Configure(State.BluetoothOn)
                .Permit(Trigger.DiscoveryStarted, State.Discovering)
                .Permit(Trigger.BluetoothTurnedOff, State.BluetoothOff)
                .PermitReentry(Trigger.DiscoveryEnded)
                .PermitReentry(Trigger.BluetoothTurnedOn)
                .OnEntry(() => Device.BeginInvokeOnMainThread(OnBluetoothOn));

            _stateMachine.Configure(State.BluetoothOff)
                .Permit(Trigger.BluetoothTurnedOn, State.BluetoothOn)
                .Ignore(Trigger.BluetoothTurnedOff)
                .OnEntry(t => Device.BeginInvokeOnMainThread(OnBluetoothOff));

            // As a substate of BluetoothOn, Discovering falls back to BluetoothOn's configuration
            // for triggers it does not configure itself.
            _stateMachine.Configure(State.Discovering)
                .SubstateOf(State.BluetoothOn)
                .Permit(Trigger.BluetoothTurnedOn, State.BluetoothOn)
                .Permit(Trigger.DiscoveryEnded, State.BluetoothOn)
                .Permit(Trigger.BluetoothTurnedOff, State.BluetoothOff)
                .OnEntry(t => Device.BeginInvokeOnMainThread(OnDiscovering))
                // Stateless runs no OnEntry of BluetoothOn when leaving its substate for it, so the
                // list layout is restored here.
                .OnExit(t => { if (t.Destination == State.BluetoothOn) Device.BeginInvokeOnMainThread(OnBluetoothOn); });

            InitializeView();
        }

        void InitializeView()
        {
            Title = "Brasatra Mobile Configurator";
            _activityIndicator.IsVisible = false;
            _activityIndicator.IsRunning = false;

            _activityLabel.IsVisible = false;

            // Disabled when the device has no Bluetooth adapter, which leaves demo mode as the
            // only way forward.
            _turnBtOnButton = new Button
            {
                Text = AppResources.TurnBluetoothOn,
                IsEnabled = _bluetoothAdapter.Exists
            };

            // Only asks for Bluetooth to be enabled; the switch to the list layout happens later,
            // when the adapter raises AdapterOn.
            _turnBtOnButton.Clicked += async (sender, e) => await RequestBluetooth();

            _pairedDevices = new ListView
            {
                ItemsSource = _discoveredBtDevices,
                ItemTemplate = new DataTemplate(typeof(TextCell))
            };

            _pairedDevices.ItemTemplate.SetBinding(TextCell.TextProperty, "Name");
            _pairedDevices.ItemTemplate.SetBinding(TextCell.DetailProperty, "Address");

            _pairedDevices.HorizontalOptions = LayoutOptions.Fill;
            _pairedDevices.ItemSelected += (sender, arg) =>
            {
                // Setting SelectedItem back to null inside the handler raises ItemSelected again,
                // and this check drops that second call.
                if (_pairedDevices.SelectedItem != null) PaireddevicesOnItemSelected(sender, arg);
            };

            // The header label reads "Last used modem" when the list was seeded from settings and
            // the nearby-devices heading once discovery starts.
            _pairedDevices.Header = new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 10),
                BackgroundColor = Color.FromHex("#cccccc"),
                Children = { _devicesListLabel }
            };

            _doDiscoveryButton = new Button
            {
                Text = AppResources.DiscoverModem,
                IsVisible = true,
                VerticalOptions = LayoutOptions.End
            };
            _doDiscoveryButton.Clicked += (object sender, EventArgs args) => DoDiscovery();

            _enterDemoButton = new Button
            {
                Text = "Demo mode",
                IsVisible = true,
                VerticalOptions = LayoutOptions.End
            };
            _enterDemoButton.Clicked += async (sender, e) => await EnterDemoMode();
        }

        private void BluetoothAdapterOnDiscoveryStarted(object sender, EventArgs eventArgs)
        {
            // Reaching Discovering runs OnDiscovering, which hides the discovery and demo buttons
            // until the state changes again.
            _stateMachine.Fire(Trigger.DiscoveryStarted);
        }

        private void BluetoothAdapterOnFoundDevice(object sender, BtDeviceEventArgs btDeviceEventArgs)
        {
            _discoveredBtDevices.Add(btDeviceEventArgs.Device);
        }

        private void BluetoothAdapterOnDiscoveryFinished(object sender, EventArgs eventArgs)
        {
            _stateMachine.Fire(Trigger.DiscoveryEnded);
        }

        private void OnDiscovering()
        {
            _activityLabel.Text = AppResources.DiscoveryNearDevices;
            _devicesListLabel.Text = AppResources.NearBluetoothDevices;
            _activityIndicator.IsRunning = true;
            _activityIndicator.IsVisible = true;
            _activityLabel.IsVisible = true;

            // Hide do discovery button
            _doDiscoveryButton.IsVisible = false;
            _enterDemoButton.IsVisible = false;
        }

        private void BluetoothAdapterOff(object sender, EventArgs eventArgs)
        {
            _stateMachine.Fire(Trigger.BluetoothTurnedOff);
        }

        private void BluetoothAdapterOn(object sender, EventArgs eventArgs)
        {
            _stateMachine.Fire(Trigger.BluetoothTurnedOn);
        }

        /// <summary>
        /// Always returns true, so the platform's default back navigation never runs: during
        /// discovery the key cancels it and restores the list, otherwise it asks before closing the
        /// application.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (_bluetoothAdapter.IsDiscovering)
            {
                _bluetoothAdapter.CancelDiscovery();
                // Leaves Discovering at once instead of waiting for the adapter's
                // DiscoveryFinished event; if that event still arrives, BluetoothOn takes
                // DiscoveryEnded as re-entry, so it does not throw.
                _stateMachine.Fire(Trigger.DiscoveryEnded);
                return true;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert(AppResources.Alert, AppResources.DoYouWantToExit, AppResources.Yes,
                    AppResources.No))
                {
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });

            return true;
        }

        protected override void OnAppearing()
        {
            // Handlers are attached on every appearance and detached in OnDisappearing, so each is
            // attached once and no triggers fire while another page is on top.
            _bluetoothAdapter.AdapterOff += BluetoothAdapterOff;
            _bluetoothAdapter.AdapterOn += BluetoothAdapterOn;
            _bluetoothAdapter.DiscoveryStarted += BluetoothAdapterOnDiscoveryStarted;
            _bluetoothAdapter.DiscoveryFinished += BluetoothAdapterOnDiscoveryFinished;
            _bluetoothAdapter.FoundDevice += BluetoothAdapterOnFoundDevice;

            // Seeds the list only when it is empty and an address was saved; returning from the
            // device page after a discovery keeps the devices already found.
            if (_discoveredBtDevices.Count == 0 && !string.IsNullOrEmpty(AppSettings.LastUsedBtDeviceAddress))
            {
                _devicesListLabel.Text = "Last used modem";
                _discoveredBtDevices.Add(new GenericBtDevice(AppSettings.LastUsedBtDeviceAddress,
                 AppSettings.LastUsedBtDeviceName));
            }

            // Picks the layout from the adapter's current state: from Unknown this is the first
            // transition, later it re-enters BluetoothOn, leaves Discovering, or is ignored in
            // BluetoothOff.
            _stateMachine.Fire(_bluetoothAdapter.IsEnabled ? Trigger.BluetoothTurnedOn : Trigger.BluetoothTurnedOff);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _bluetoothAdapter.AdapterOff -= BluetoothAdapterOff;
            _bluetoothAdapter.AdapterOn -= BluetoothAdapterOn;
            _bluetoothAdapter.DiscoveryStarted -= BluetoothAdapterOnDiscoveryStarted;
            _bluetoothAdapter.DiscoveryFinished -= BluetoothAdapterOnDiscoveryFinished;
            _bluetoothAdapter.FoundDevice -= BluetoothAdapterOnFoundDevice;

            base.OnDisappearing();
        }

        void OnBluetoothOff()
        {
            // Replaces the whole page content; the buttons are reused fields, so their handlers
            // and state survive the switch.
            Content = new StackLayout
            {
                Children =
                {
                    _turnBtOnButton,
                    _enterDemoButton
                },
                VerticalOptions = LayoutOptions.Center
            };
        }

        Task RequestBluetooth()
        {
            return Task.Factory.StartNew(() => _bluetoothAdapter.RequestBluetoothEnable());
        }

        async Task EnterDemoMode()
        {
            // Sets the global demo flag before navigating; DoDiscovery and choosing a modem clear
            // it again.
            SmartDeviceCommunicator.Modules.DemoMode.Enabled = true;
            await OpenSelectDevicePage();
        }

        async Task OpenSelectDevicePage()
        {
            var selectDevicePage = _selectDevicePageFactory();
            await Navigation.PushAsync(selectDevicePage);
        }

        void OnBluetoothOn()
        {
            // Show discovery and demo buttons
            _doDiscoveryButton.IsVisible = true;
            _enterDemoButton.IsVisible = true;

            _activityIndicator.IsRunning = false;
            _activityIndicator.IsVisible = false;
            _activityLabel.IsVisible = false;

            Content = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { _activityLabel, _activityIndicator }
                    },
                    _pairedDevices,
                    new StackLayout
                    {
                        Padding = new Thickness(5, 10, 5, 10),
                        Children = { _doDiscoveryButton, _enterDemoButton }
                    }
                }
            };
        }

        Task DoDiscovery()
        {
            // Leaving demo mode happens on the calling thread, before the discovery work is
            // queued.
            SmartDeviceCommunicator.Modules.DemoMode.Enabled = false;

            return Task.Factory.StartNew(() =>
            {
                // The list is emptied on the UI thread, where the found modems are added.
                Device.BeginInvokeOnMainThread(_discoveredBtDevices.Clear);

                _bluetoothAdapter.GrantPermissions();

                // An open modem connection and any running discovery are stopped first, so a new
                // search is not started on top of either.
                if (_bluetoothConnection.Active)
                    _bluetoothConnection.Stop();

                if (_bluetoothAdapter.IsDiscovering)
                    _bluetoothAdapter.CancelDiscovery();

                // The adapter's resulting DiscoveryStarted event, not this call, moves the machine
                // to Discovering.
                _bluetoothAdapter.StartDiscovery();

            });
        }

        async void PaireddevicesOnItemSelected(object sender,
            SelectedItemChangedEventArgs selectedItemChangedEventArgs)
        {
            SmartDeviceCommunicator.Modules.DemoMode.Enabled = false;

            if (_bluetoothAdapter.IsDiscovering)
                _bluetoothAdapter.CancelDiscovery();

            var btdevice = (GenericBtDevice)selectedItemChangedEventArgs.SelectedItem;
            ((ListView)sender).SelectedItem = null;

            // Reconnects only when no connection is open or it goes to another address; if the
            // chosen modem is already connected, the next page opens straight away.
            if (!_bluetoothConnection.Active || _bluetoothConnection.Address != btdevice.Address)
            {
                // Shows ReconnectPage modally and waits for the ConnectionState it returns.
                var connectionState = await PageExtensions.ShowModalAsync<ReconnectPage, ConnectionState>(new ReconnectPage(btdevice.Address));

                if (connectionState != ConnectionState.STATE_CONNECTED)
                {
                    // Any result other than STATE_CONNECTED restores the list layout and stays on
                    // this page.
                    _stateMachine.Fire(Trigger.DiscoveryEnded);
                    return;
                }

                // Re-enters BluetoothOn to reset the layout after a successful connection.
                _stateMachine.Fire(Trigger.BluetoothTurnedOn);
            }

            // The modem is stored only once a connection to it is open, so the next OnAppearing
            // can seed the list with it.
            AppSettings.LastUsedBtDeviceAddress = btdevice.Address;
            AppSettings.LastUsedBtDeviceName = btdevice.Name;
            AppSettings.SaveAsync();

            await OpenSelectDevicePage();
        }
    }
}
