/*
 * Shows online diagnostic values read from a device and lets the user clear individual counters.
 * The constructor builds the view, creates the device wrapper, subscribes to the panel's five
 * click events and starts a first read. Reads and clears run on Java threads and are guarded by
 * the status controller's FunctionBusy flag. The flag is set on the calling thread before the
 * worker starts and is cleared at the end of RunDataRead. Each clear asks for confirmation, runs
 * the device call, re-reads the data and then reports success or failure.
 */
using Hart.CommandTransaction;
using Hart.Universal;
using SmartDeviceCommunicator.Controls;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Runner;
using System;
using System.Threading;
using Xamarin.Forms;
using Device = Hart.Universal.Device;


namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class ExternalOnlineDiagPage : ContentPage
    {
        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;
        /// <summary>
        /// Created in OnAppearing and cancelled by PageExit or by the runner's Canceled event. It
        /// is null until the page first appears.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private readonly IScreenWake _sleepController;
        private readonly Device _device;
        private readonly IModem _modem;
        private ApisDevice APIS;

        StatusController _statusController = new StatusController();
        DiagnosticDataController _onlineDiagDataController = new DiagnosticDataController();

        /// <summary>
        /// Created with false, so its view holds only the read and manual-errors rows. The HART
        /// counter, loop-times and HART-times handlers below are subscribed, but their buttons are
        /// not placed on screen.
        /// </summary>
        DiagnosticOnlineController _onlineDiagPanelController = new DiagnosticOnlineController(false);


        public ExternalOnlineDiagPage(IModem modem, Device device, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _sleepController = DependencyService.Get<IScreenWake>();
            // GetView relies only on the controller fields initialised above, so it can run before
            // the device, modem and runners are assigned.
            Content = GetView();
            _device = device;

            _modem = modem;
            InitCommandsRunner(singleCommandRunner, commandsRunner);
            APIS = new ApisDevice(_modem, _device, _singleCommandRunner, _commandsRunner);

            _onlineDiagPanelController.OnManualErrorsClearClick += _onlineDiagPanelController_OnManualErrorsClearClick;
            _onlineDiagPanelController.OnHartCounterClearClick += _onlineDiagPanelController_OnHartCounterClearClick;
            _onlineDiagPanelController.OnHartTimesClearClick += _onlineDiagPanelController_OnHartTimesClearClick;
            _onlineDiagPanelController.OnLoopTimesClearClick += _onlineDiagPanelController_OnLoopTimesClearClick;
            _onlineDiagPanelController.OnReadDataClick += _onlineDiagPanelController_OnReadDataClick;


            // Progress runs from 0 to 100. A plain read goes from 0 straight to 100, and a clear
            // steps 0, then 33 after the device call, then 100 after its re-read.
            _statusController.SetRange(0, 100);
            DiagnosticOnlineDataReadStart();
        }

        /// <summary>
        /// The busy flag is set before the thread starts, so a second request that arrives before
        /// the worker runs is already refused.
        /// </summary>
        private void DiagnosticOnlineDataReadStart()
        {
            if (!_statusController.FunctionBusy)
            {
                _statusController.FunctionBusy = true;
                _statusController.StepTo(0);
                new Java.Lang.Thread(() =>
                {
                    RunDataRead();
                }).Start();
            }
            else
            {
                GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
            }
        }

        /// <summary>
        /// Runs on the worker thread started by a read or by a clear. The display list is built
        /// with a flag saying whether the actuator is double-acting. Progress is then set to 100,
        /// the text cleared and FunctionBusy released, so every read and every clear ends here.
        /// </summary>
        private void RunDataRead()
        {
            _statusController.SetText(AppResources.DataRead);
            //получение массива диагностических данных
            ApisDiagInfo DiagInfo = new ApisDiagInfo(APIS.OnlineDiagnosticRead());
            //вывод значений диагностических данных
            _onlineDiagDataController.UpdateDiagData(DiagInfo.GetApisDiagInfoList(APIS.ActuatorType == ApisDevice.ActuatorActingType.Double, false));
            _statusController.StepTo(100);
            _statusController.SetText("");
            _statusController.FunctionBusy = false;
        }

        /// <summary>
        /// Runs the given clear call synchronously on the worker thread and records 33% progress.
        /// It then re-reads so the results show the values after clearing. The result message comes
        /// after the re-read, so the busy flag is already released when the message appears.
        /// </summary>
        private void ClearFunctionRun(Func<bool> Function)
        {
            _statusController.SetText(AppResources.DataClearing);
            bool ClearFunResult = Function();
            _statusController.StepTo(33);
            RunDataRead();
            if (ClearFunResult)
            {
                GraphicLib.MessageShow(AppResources.Information, AppResources.ClearingCompleted);
            }
            else
            {
                GraphicLib.MessageShow(AppResources.Error, AppResources.FunctionError);
            }

        }

        /// <summary>
        /// The confirmation is awaited, so control goes back to the UI at once. The busy check
        /// happens only after the user answers, and nothing runs on Cancel.
        /// </summary>
        private async void ClearFunctionStart(Func<bool> Function)
        {
            var buttonResult = await DisplayAlert(AppResources.Confirmation, AppResources.ConfirmDiagnosticDataClear, AppResources.Ok, AppResources.Cancel);
            if (buttonResult)
            {
                if (!_statusController.FunctionBusy)
                {
                    _statusController.FunctionBusy = true;
                    _statusController.StepTo(0);
                new Java.Lang.Thread(() =>
                {

                    ClearFunctionRun(Function);
                }).Start();
                }
                else
                {
                    GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
                }
            }
        }

        private void _onlineDiagPanelController_OnReadDataClick(object sender, EventArgs e)
        {
            DiagnosticOnlineDataReadStart();
        }

        private void _onlineDiagPanelController_OnLoopTimesClearClick(object sender, EventArgs e)
        {
            // Each clear handler passes a device method group as the Func<bool>. True means the
            // device reported success and selects the completion message.
            ClearFunctionStart(APIS.DiagMainSpeedResultsClear);
        }

        private void _onlineDiagPanelController_OnHartTimesClearClick(object sender, EventArgs e)
        {
            ClearFunctionStart(APIS.DiagHartAnswareDelayAndByteGapClear);
        }

        private void _onlineDiagPanelController_OnHartCounterClearClick(object sender, EventArgs e)
        {
            ClearFunctionStart(APIS.DiagHartErrorRateClear);
        }

        private void _onlineDiagPanelController_OnManualErrorsClearClick(object sender, EventArgs e)
        {
            ClearFunctionStart(APIS.DiagManualResetSignalsClear);
        }

        /// <summary>
        /// Runs on the background thread started in OnDisappearing. It restores automatic sleep,
        /// detaches the handlers attached in OnAppearing and cancels the current token source.
        /// </summary>
        void PageExit()
        {
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _tokenSource.Cancel();
        }
        /// <summary>
        /// Has no body. It is attached in OnAppearing and detached in PageExit.
        /// </summary>
        void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
        }
        /// <summary>
        /// On every appearance the screen is kept awake, the runner events are subscribed and a new
        /// token source is created, so each appearance pairs with one PageExit.
        /// </summary>
        protected override void OnAppearing()
        {
            _sleepController.ActivateAutoSleepBrightModeOff();
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            _tokenSource = new CancellationTokenSource();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            new Java.Lang.Thread(() =>
            {
                PageExit();
            }).Start();
            base.OnDisappearing();
        }

        /// <summary>
        /// A cancellation from the command runner is passed on to the page's token source.
        /// </summary>
        void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }

        /// <summary>
        /// The single-runner factory is called once for the commands runner and once more for the
        /// stored single runner. Whether these are the same object depends on the factory.
        /// </summary>
        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _commandsRunner = commandsRunner(singleCommandRunner(this));
            _singleCommandRunner = singleCommandRunner(this);
        }

        View GetView()
        {
            View statusView = _statusController.View();

            View onlineDiagPanelController = _onlineDiagPanelController.View();

            View onlineDiagView = _onlineDiagDataController.View();

            // The 100-unit bottom margin leaves free space below the results when the page is
            // scrolled to the end.
            onlineDiagView.Margin = new Thickness(0, 0, 0, 100);

            var sectionGrid = new SectionGrid();
            sectionGrid.AddSection(AppResources.Status, statusView);
            sectionGrid.AddSection(AppResources.ControlPanel, onlineDiagPanelController);
            sectionGrid.AddSection(AppResources.Results, onlineDiagView);

            return new ScrollView
            {
                Content = sectionGrid,
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }
    }
}
