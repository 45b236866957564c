/*
 * Page that shows the device's event history in three sections: status, control panel and event
 * list. The constructor builds the view, creates the command runners and the device API wrapper,
 * subscribes to the panel's clicks, and starts an initial read. The read and clear actions run on
 * background Java threads: they report progress through the status controller, pass the fetched
 * event list to the data controller, and rebuild Content on the main thread. OnAppearing and
 * OnDisappearing pair up to toggle screen auto-sleep, subscribe to and unsubscribe from runner
 * events, and create and cancel the cancellation token.
 */
using System;
using System.Threading;
using Hart.CommandTransaction;
using Hart.Universal;
using SmartDeviceCommunicator.Controls;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class ExternalEventsDiagPage : ContentPage
    {
        private readonly IScreenWake _sleepController;
        private readonly Hart.Universal.Device _device;
        private readonly IModem _modem;


        public ExternalEventsDiagPage(IModem modem, Hart.Universal.Device device,
                                        Func<Page, ISingleCommandRunner> singleCommandRunner,
                                        Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _sleepController = DependencyService.Get<IScreenWake>();
            // The view can be built this early because it uses only the controller fields, which
            // are initialised before the constructor body runs.
            Content = GetView();

            _device = device;
            _modem = modem;
            // The runners must exist before ApisDevice is constructed with them.
            InitCommandsRunner(singleCommandRunner, commandsRunner);
            APIS = new Common.ApisDevice(_modem, _device, _singleCommandRunner, _commandsRunner);

            _eventsPanelController.OnReadDataClick += _eventsPanelController_OnReadDataClick;
            _eventsPanelController.OnHistoryClearClick += _eventsPanelController_OnHistoryClearClick;

            _statusController.SetRange(0, 100);

            // Starts the first read without checking FunctionBusy, since nothing can be running
            // yet.
            Update();

        }

        private async void _eventsPanelController_OnHistoryClearClick(object sender, EventArgs e)
        {
            // Waits for the user to confirm before anything is erased.
            bool result = await DisplayAlert(AppResources.Confirmation,
                                                    AppResources.ConfirmDiagnosticDataClear,
                                                    AppResources.Ok, AppResources.Cancel);

            if (result == true)
            {
                // FunctionBusy is checked and set on the UI thread before the new thread starts.
                if (!_statusController.FunctionBusy)
                {
                    _statusController.FunctionBusy = true;
                    new Java.Lang.Thread(() =>
                    {
                        //The text appears in the status bar
                        _statusController.SetText(AppResources.EventHistoryClear);
                        _statusController.StepTo(0);

                        // After clearing, the history is read again so the list shows the device's
                        // state; progress moves 0, 50, 100.
                        APIS.ClearApisEventHistory();

                        _statusController.SetText(AppResources.DataRead);
                        _statusController.StepTo(50);
                        APIS.ReadApisEventHistory();
                        _eventsDataController.UpdateEventsData(APIS.GetApisEventList());

                        _statusController.FunctionBusy = false;
                        _statusController.StepTo(100);
                        _statusController.SetText("");
                        // Content is replaced on the main thread because Xamarin.Forms UI changes
                        // must happen there.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            Content = GetView();
                        });
                    }).Start();
                }
                else
                {
                    GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
                }
            }
        }


        private void _eventsPanelController_OnReadDataClick(object sender, EventArgs e)
        {
            if (!_statusController.FunctionBusy)
            {
                Update();
            }
            else
            {
                GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
            }
        }
        private void Update()
        {
            // The flag is set before the thread starts, so a second click is refused until
            // UpdateThreadRun clears it.
            _statusController.FunctionBusy = true;
            new Java.Lang.Thread(UpdateThreadRun).Start();
        }
        private void UpdateThreadRun()
        {
            _statusController.SetText(AppResources.DataRead);
            _statusController.StepTo(0);

            APIS.ReadApisEventHistory();
            _eventsDataController.UpdateEventsData(APIS.GetApisEventList());

            //The flag is not set
            _statusController.FunctionBusy = false;

            _statusController.SetText("");
            _statusController.StepTo(100);

            // Rebuilding calls each controller's View again so the new event data is shown.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                Content = GetView();
            });
        }

        /// <summary>
        /// Undoes what OnAppearing set up; the token is cancelled here, and OnAppearing creates a
        /// fresh source on the next show, since a cancelled source cannot be reused.
        /// </summary>
        private void PageExit()
        {
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _tokenSource.Cancel();
        }

        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
        }

        #region Events handling
        protected override void OnAppearing()
        {
            _sleepController.ActivateAutoSleepBrightModeOff();
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            // A new source is needed on every appearance because PageExit cancels the previous
            // one.
            _tokenSource = new CancellationTokenSource();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Cleanup runs before base.OnDisappearing returns.
            PageExit();

            base.OnDisappearing();
        }

        /// <summary>
        /// A cancel from the runner is passed on to the page's token.
        /// </summary>
        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }
        #endregion

        #region Inicialization
        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner,
                                        Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            // The single-runner factory is called once for each field, and the commands runner
            // wraps the result of the first call.
            _commandsRunner = commandsRunner(singleCommandRunner(this));
            _singleCommandRunner = singleCommandRunner(this);
        }
        #endregion


        #region CommonFields

        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;

        private StatusController _statusController = new StatusController();
        private EventsPanelController _eventsPanelController = new EventsPanelController();
        private DiagnosticDataController _eventsDataController = new DiagnosticDataController();
        private CancellationTokenSource _tokenSource;
        private Common.ApisDevice APIS;
        Common.ApisDevice.DiagnosticHistory DiagnosticHistory;

        /// <summary>
        /// The status, control panel and event history sections are stacked in a vertical
        /// ScrollView.
        /// </summary>
        private View GetView()
        {
            var statusView = _statusController.View();
            var eventsPanelView = _eventsPanelController.View();
            var eventsDataView = _eventsDataController.View();

            SectionGrid tabContentMain = new SectionGrid();
            tabContentMain.AddSection(AppResources.Status, statusView);
            tabContentMain.AddSection(AppResources.ControlPanel, eventsPanelView);
            tabContentMain.AddSection(AppResources.EventsHistory, eventsDataView);
            return new ScrollView
            {
                Content = tabContentMain,
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }
        #endregion
    }
}
