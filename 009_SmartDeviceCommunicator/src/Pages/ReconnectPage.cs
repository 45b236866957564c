/*
 * Modal page that connects the Bluetooth modem: to the given address, else to the last used one.
 * A Stateless state machine follows the adapter (Bluetooth off/on) and the connection's
 * StateChange events (connecting, failed); a connection reaching STATE_CONNECTED closes the page.
 * PageResult holds the last connection state, read by ShowModalAsync when the page is popped.
 */
using System;
using System.Threading.Tasks;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Runner;
using Stateless;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages
{
    public class ReconnectPage : ContentPage, IPageWithResult<ConnectionState>
    {
        private readonly string _address;
        private readonly IBluetoothAdapter _bluetoothAdapter;
        private readonly IBluetoothConnection _bluetoothConnection;
        private readonly StateMachine<State, Trigger> _stateMachine;

        private readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly ActivityIndicator _activityIndicator = new ActivityIndicator();
        private readonly Button _turnBtOnButton = new Button { Text = AppResources.TurnBluetoothOn, IsVisible = false };
        private readonly Button _okButton = new Button { Text = AppResources.Ok, IsVisible = false };

        public ReconnectPage() : this(AppSettings.LastUsedBtDeviceAddress)
        {
        }

        /// <summary>
        /// The parameterless constructor above passes the last used device address here, so a
        /// missing address argument means the last used one.
        /// </summary>
        public ReconnectPage(string address)
        {
            _address = address;
            _bluetoothAdapter = DependencyService.Get<IBluetoothAdapter>();
            _bluetoothConnection = DependencyService.Get<IBluetoothConnection>();
            PageResult = ConnectionState.STATE_NONE;

            // The machine starts in Unknown, and OnAppearing reads that state to decide whether to
            // connect at all.
            _stateMachine = new StateMachine<State, Trigger>(State.Unknown);

            // Unknown is the waiting state: a connect has been started (on appearing or when
            // Bluetooth came back on) and the connection has not reported yet.
            _stateMachine.Configure(State.Unknown)
                .Permit(Trigger.ConnectingStarted, State.Connecting)
                .Permit(Trigger.ConnectingFailed, State.Failed)
                .Permit(Trigger.BluetoothTurnedOff, State.BluetoothOff)
                .Ignore(Trigger.BluetoothTurnedOn)
                .OnEntryFrom(Trigger.BluetoothTurnedOn, StartConnecting);

            // Entered when the adapter is off. The TurnBluetoothOn trigger moves back to Unknown,
            // whose OnEntryFrom then calls StartConnecting, so connecting resumes without any user
            // action beyond enabling Bluetooth.
            _stateMachine.Configure(State.BluetoothOff)
                .Permit(Trigger.BluetoothTurnedOn, State.Unknown)
                .Ignore(Trigger.BluetoothTurnedOff)
                .Ignore(Trigger.ConnectingStarted)
                .Ignore(Trigger.ConnectingFailed)
                .OnEntry(() => Show(AppResources.TurnBluetoothOn, false, _turnBtOnButton));

            _stateMachine.Configure(State.Connecting)
                .Permit(Trigger.ConnectingFailed, State.Failed)
                .Permit(Trigger.BluetoothTurnedOff, State.BluetoothOff)
                .Ignore(Trigger.ConnectingStarted)
                .Ignore(Trigger.BluetoothTurnedOn)
                .OnEntry(() => Show(AppResources.Connecting, true, null));

            // Failed ignores every trigger, so a later adapter or connection event cannot revive
            // the page; only the OK button closes it.
            _stateMachine.Configure(State.Failed)
                .Ignore(Trigger.BluetoothTurnedOff)
                .Ignore(Trigger.BluetoothTurnedOn)
                .Ignore(Trigger.ConnectingStarted)
                .Ignore(Trigger.ConnectingFailed)
                .OnEntry(() => Show(AppResources.FailedToConnect, false, _okButton));

            // The enable request runs on a background task; its outcome comes back only through
            // the AdapterOn event, not from this call.
            _turnBtOnButton.Clicked += (sender, args) => Task.Factory.StartNew(() => _bluetoothAdapter.RequestBluetoothEnable());
            _okButton.Clicked += (sender, args) => Navigation.PopModalAsync();

            Title = AppResources.ModemSelection;
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { _label, _activityIndicator, _turnBtOnButton, _okButton }
            };
        }

        public ConnectionState PageResult { get; private set; }

        protected override void OnAppearing()
        {
            _bluetoothAdapter.AdapterOff += BluetoothAdapterOff;
            _bluetoothAdapter.AdapterOn += BluetoothAdapterOn;
            _bluetoothConnection.StateChange += BluetoothConnectionOnStateChange;

            // The check for Unknown means that coming back to the page while in Connecting,
            // BluetoothOff or Failed does not start a second connect.
            if (_stateMachine.IsInState(State.Unknown))
            {
                if (_bluetoothAdapter.IsEnabled)
                    StartConnecting();
                else
                    _stateMachine.Fire(Trigger.BluetoothTurnedOff);
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Unsubscribing here means events raised while the page is hidden do not move the state
        /// machine or change PageResult.
        /// </summary>
        protected override void OnDisappearing()
        {
            _bluetoothAdapter.AdapterOff -= BluetoothAdapterOff;
            _bluetoothAdapter.AdapterOn -= BluetoothAdapterOn;
            _bluetoothConnection.StateChange -= BluetoothConnectionOnStateChange;
            base.OnDisappearing();
        }

        /// <summary>
        /// StartConnecting fires no trigger, so the state stays Unknown until the connection
        /// reports STATE_CONNECTING or STATE_NONE.
        /// </summary>
        private void StartConnecting()
        {
            Show(AppResources.Connecting, true, null);
            // Connect runs off the UI thread, and its progress arrives through StateChange.
            Task.Factory.StartNew(() => _bluetoothConnection.Connect(_address));
        }

        private void BluetoothAdapterOff(object sender, EventArgs e)
        {
            // Fire is posted to the main thread because the entry actions it can run call Show,
            // which updates controls.
            Device.BeginInvokeOnMainThread(() => _stateMachine.Fire(Trigger.BluetoothTurnedOff));
        }

        private void BluetoothAdapterOn(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => _stateMachine.Fire(Trigger.BluetoothTurnedOn));
        }

        private void BluetoothConnectionOnStateChange(object sender, GenricEventArgs<ConnectionState> e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // PageResult is set before the switch, so it records every reported state,
                // including ones the switch does not handle.
                PageResult = e.Object;
                switch (e.Object)
                {
                    case ConnectionState.STATE_CONNECTING:
                        _stateMachine.Fire(Trigger.ConnectingStarted);
                        break;
                    // A successful connection closes the page directly without a trigger, and
                    // PageResult is left at STATE_CONNECTED.
                    case ConnectionState.STATE_CONNECTED:
                        Navigation.PopModalAsync();
                        break;
                    // STATE_NONE counts as a failed connect. In BluetoothOff and Failed the
                    // ConnectingFailed trigger is ignored, so the page does not change there.
                    case ConnectionState.STATE_NONE:
                        _stateMachine.Fire(Trigger.ConnectingFailed);
                        break;
                }
            });
        }

        /// <summary>
        /// The button argument picks which of the two buttons is visible, and null hides both. For
        /// example, Show(AppResources.Connecting, true, null) shows the running indicator with no
        /// buttons, while Show(AppResources.FailedToConnect, false, _okButton) stops the indicator
        /// and shows only OK.
        /// </summary>
        private void Show(string text, bool busy, Button button)
        {
            _label.Text = text;
            _activityIndicator.IsVisible = busy;
            _activityIndicator.IsRunning = busy;
            _turnBtOnButton.IsVisible = button == _turnBtOnButton;
            _okButton.IsVisible = button == _okButton;
        }
    }
}
