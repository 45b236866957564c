/*
 * Shows a device's stored diagnostic history as a status bar, a control panel, summary work data,
 * and PV and TP histogram charts stacked in a vertical scroll view. The constructor builds the
 * view, creates the device wrapper from the modem, device and the two runners, wires the panel
 * buttons and history events, and starts a histogram read at once. Partial-read events refresh
 * both charts and move the progress bar on a 0–100 scale. The full-ready event clears the busy
 * flag and fills the work-data table. OnAppearing sets up the runner subscriptions and a
 * cancellation source, and PageExit, run on a background thread when the page disappears, detaches
 * them and cancels.
 */
using Hart.CommandTransaction;
using Hart.Universal;
using Plugin.Toast;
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
    public class ExternalHistoryPage : ContentPage
    {
        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;
        /// <summary>
        /// Created in OnAppearing and cancelled both by the runner's Canceled event and by
        /// PageExit. It stays null until the page first appears.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private readonly IScreenWake _sleepController;
        private readonly Device _device;
        private readonly IModem _modem;
        private ApisDevice APIS;
        /// <summary>
        /// Wraps APIS and raises the part-ready and full-ready events that drive the charts, the
        /// results table and the status bar.
        /// </summary>
        private ApisDevice.DiagnosticHistory DiagnosticHistory;


        /// <summary>
        /// These controllers are created in field initialisers, so GetView can use them from the
        /// constructor before the device and runners are assigned.
        /// </summary>
        StatusController _statusController = new StatusController();
        HistogramsPanelController _histogramsPanelController = new HistogramsPanelController();        
        DiagnosticDataController _historytDataController = new DiagnosticDataController();
        PvHistChartController _PvHistogramChartController = new PvHistChartController();
        TpHistChartController _TpHistogramChartController = new TpHistChartController();


        public ExternalHistoryPage(IModem modem, Device device, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _sleepController = DependencyService.Get<IScreenWake>();
            // The view is built first. GetView uses only the controller fields, not the device or
            // runners assigned below.
            Content = GetView();
            _device = device;

            _modem = modem;
            // The runners have to exist before ApisDevice is constructed, because both are passed
            // to its constructor.
            InitCommandsRunner(singleCommandRunner, commandsRunner);
            APIS = new ApisDevice(_modem, _device, _singleCommandRunner, _commandsRunner);

            _histogramsPanelController.OnPvHistogramClearClick += _histogramsPanelController_OnPvHistogramClearClick;
            _histogramsPanelController.OnReadDataClick += _histogramsPanelController_OnReadDataClick;

            DiagnosticHistory = new ApisDevice.DiagnosticHistory(APIS);
            DiagnosticHistory.OnHistogramPartReady += APIS_OnHistogramPartReady;
            DiagnosticHistory.OnHistogramFullReady += APIS_OnHistogramFullReady;

            // Progress is shown on a 0–100 scale, matching the e.Progress values that
            // APIS_OnHistogramPartReady passes to StepTo and compares with 100.
            _statusController.SetRange(0, 100);
            // The first read starts from the constructor, before OnAppearing has subscribed to the
            // runner or created the token source.
            HistogramsReadStart();
        }

        /// <summary>
        /// Starts the history read, then marks the status busy with the reading text at progress 0.
        /// The busy flag stays set until APIS_OnHistogramFullReady clears it.
        /// </summary>
        private void HistogramsReadStart()
        {
            DiagnosticHistory.HistogramsRead();
            _statusController.FunctionBusy = true;
            _statusController.SetText(AppResources.DataRead);
            _statusController.StepTo(0);
        }

        /// <summary>
        /// A new read is refused while the flag is set, so this panel starts only one history read
        /// at a time.
        /// </summary>
        private void _histogramsPanelController_OnReadDataClick(object sender, EventArgs e)
        {
            if (!_statusController.FunctionBusy)
            {
                HistogramsReadStart();
            }
            else
            {
                GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
            }
        }

        /// <summary>
        /// Asks for confirmation first. On OK, and only when no read is in progress, the PV
        /// histogram clear runs on a separate Java thread so the device call does not block the UI
        /// thread. Its boolean result chooses between the completion message and the error message.
        /// FunctionBusy is checked here but left as it is.
        /// </summary>
        private async void _histogramsPanelController_OnPvHistogramClearClick(object sender, EventArgs e)
        {
            var buttonResult = await DisplayAlert(AppResources.Confirmation, AppResources.ConfirmDiagnosticDataClear, AppResources.Ok, AppResources.Cancel);
            if (buttonResult)
            {
                if (!_statusController.FunctionBusy)
                {
                    new Java.Lang.Thread(() =>
                    {
                        if (APIS.PvHistogramDataClear())
                        {
                            GraphicLib.MessageShow(AppResources.Information, AppResources.ClearingCompleted);
                        }
                        else
                        {
                            GraphicLib.MessageShow(AppResources.Error, AppResources.FunctionError);
                        }
                    }).Start();
                }
                else
                {
                    GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
                }
            }

        }

        /// <summary>
        /// This is the last event of a read. It releases the busy flag and empties the status text,
        /// then builds ApisDiagInfo from the five totals gathered by DiagnosticHistory and shows
        /// its work-data list in the results section.
        /// </summary>
        private void APIS_OnHistogramFullReady(object sender, EventArgs e)
        {
            _statusController.FunctionBusy = false;
            _statusController.SetText("");
            ApisDiagInfo DiagInfo = new ApisDiagInfo(DiagnosticHistory.TotalWorkTime,
                                    DiagnosticHistory.PV_HistWorkTime,
                                    DiagnosticHistory.CycleCounter,
                                    DiagnosticHistory.MinimumTemperature,
                                    DiagnosticHistory.MaximumTemperature);
            _historytDataController.UpdateWorkData(DiagInfo.GetApisDiagnosticWorkDataList());
        }

        /// <summary>
        /// Called for each chunk of histogram data. Both charts are redrawn from the data gathered
        /// so far, and the bar moves to e.Progress. The no-data warning appears only when progress
        /// is exactly 100 and the PV refresh reported no data. For example, progress 60 with no
        /// data shows nothing yet, and progress 100 with no data shows the warning once.
        /// </summary>
        private void APIS_OnHistogramPartReady(object sender, ApisDevice.DataPartReadEventArgs e)
        {
            bool DataPresence = _PvHistogramChartController.PVhistDataRefresh(DiagnosticHistory.HistogramPV);
            _TpHistogramChartController.TPhistDataRefresh(DiagnosticHistory.HistogramTP);
            _statusController.StepTo((int)e.Progress);
            if (e.Progress == 100 && DataPresence == false)
            {
                GraphicLib.MessageShow(AppResources.Attention, AppResources.NoHistogramData);
            }
        }


        /// <summary>
        /// Runs on the background thread started in OnDisappearing. It restores automatic sleep,
        /// detaches the two runner handlers attached in OnAppearing and cancels the token source
        /// created there.
        /// </summary>
        void PageExit()
        {
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _tokenSource.Cancel();
        }

        /// <summary>
        /// Has no body. The same delegate is attached in OnAppearing and detached in PageExit.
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
        /// A cancellation reported by the command runner is passed on to the page's token source.
        /// </summary>
        void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }

        /// <summary>
        /// The single-runner factory is called twice, once to build the commands runner and once
        /// for the stored single runner. Whether both calls give the same object depends on the
        /// factory.
        /// </summary>
        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _commandsRunner = commandsRunner(singleCommandRunner(this));
            _singleCommandRunner = singleCommandRunner(this);
        }

        /// <summary>
        /// Stacks the five sections top to bottom in a SectionGrid inside a vertical ScrollView.
        /// The 100-unit bottom margin on the last chart leaves free space below it when the page is
        /// scrolled to the end.
        /// </summary>
        View GetView()
        {

            View statusView = _statusController.View();
            
            View histogramRurnerPanelController = _histogramsPanelController.View();
            
            View historyDataView = _historytDataController.View();
            
            View PVHistogramview = _PvHistogramChartController.View();

            View TPHistogramview = _TpHistogramChartController.View();

            TPHistogramview.Margin = new Thickness(0, 0, 0, 100);

            var sectionGrid = new SectionGrid();
            sectionGrid.AddSection(AppResources.Status, statusView);
            sectionGrid.AddSection(AppResources.ControlPanel, histogramRurnerPanelController);
            sectionGrid.AddSection(AppResources.Results, historyDataView);
            sectionGrid.AddSection(AppResources.PvHistogram, PVHistogramview);
            sectionGrid.AddSection(AppResources.TpHistogram, TPHistogramview);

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
