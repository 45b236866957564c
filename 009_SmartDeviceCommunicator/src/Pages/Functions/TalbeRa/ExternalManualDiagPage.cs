/*
 * The manual diagnostic page runs this sequence. It first checks on a background thread whether
 * the device is free, and sets the busy lock from the answer. After the user confirms, it shows a
 * waiting placeholder, starts the manual diagnostic, and polls the device with a StatusCheckLoop
 * until the device reports free. When the device is free, the results are read on another thread
 * and shown. If polling gives up or is stopped, the automatic function is stopped and an
 * interrupted placeholder is shown. Each path ends by clearing FunctionBusy.
 */
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    using System;
    using Xamarin.Forms;
    using SmartDeviceCommunicator.Controls;
    using SmartDeviceCommunicator.Runner;
    using Hart.Universal;
    using System.Threading;
	using Hart.TalbeRa.Commands;
	using static Hart.TalbeRa.Commands.ApisCommand216;
    using SmartDeviceCommunicator.Domain;
    using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
	using ApisCommon;

	public class ExternalManualDiagPage : ContentPage {
        #region Controllers

        private readonly StatusController _statusController = new StatusController();
        private readonly DiagnosticDataController _manualDiagDataController = new DiagnosticDataController();
        private readonly DiagnosticManualController _manualDiagPanelController = new DiagnosticManualController();

        #endregion

        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;
        private CancellationTokenSource _tokenSource;
        private readonly IScreenWake _sleepController;

        private readonly Hart.Universal.Device _device;
        private readonly Hart.CommandTransaction.IModem _modem;

		/// <summary>
		/// This event object is handed to the StatusCheckLoop together with the device-free check.
		/// </summary>
		private ManualResetEvent abortEvent = new ManualResetEvent(false);

		private ApisDevice APIS; // APIS communicaton lib
		private StatusCheckLoop _statusCheckLoop;

		public ExternalManualDiagPage(Hart.CommandTransaction.IModem modem, Hart.Universal.Device device, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner) {
            _sleepController = DependencyService.Get<IScreenWake>();

            Content = GetView();

            _device = device;
            _modem = modem;

            InitCommandsRunner(singleCommandRunner, commandsRunner);

			APIS = new ApisDevice(_modem, _device,_singleCommandRunner, _commandsRunner);

			_manualDiagPanelController.OnStartClick += _manualDiagPanelController_OnStartClick;
            _manualDiagPanelController.OnStopClick += _manualDiagPanelController_OnStopClick;
            _statusController.SetRange(0, 100); // StatusController Set scale  0 to 100 %
			_statusController.StepTo(0); //  %
			_statusController.SetText("");
			// Until this thread finishes, FunctionBusy keeps whatever value the controller started
			// with.
			new Java.Lang.Thread(new Action(CheckIsFree)).Start();
		}

		void CheckIsFree() {
			if (APIS.CheckIfDeviceIsFree()) {
				_statusController.FunctionBusy = false;

			} else {
				_statusController.FunctionBusy = true;

			}
		}


		/// <summary>
		/// The loop's events are attached before CheckingStart so that an early result is not
		/// missed.
		/// </summary>
		private async void _manualDiagPanelController_OnStartClick(object sender, EventArgs e){
			if (!_statusController.FunctionBusy) {  // Device  is Free
				var result = await DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
				if (result) {

					_statusController.FunctionBusy = true;
					_statusController.StepTo(0);
					_statusController.SetText(AppResources.TestStarted);
					// A default status value is used only to build the waiting placeholder shown
					// while the diagnostic runs.
					ApisDiagInfo di1 = new ApisDiagInfo(default(ForcedDiagnosticStatusEnum));
					ApisDiagInfoDataStruct di = di1.GetApisForcedDiagWaitInfo();
					_manualDiagDataController.UpdateDiagData(di);

                    APIS.ManualDiagnosticsStart();
					// The numeric arguments are passed to the loop unchanged.
					// APIS.CheckIfDeviceIsFree is the condition the loop polls.
					_statusCheckLoop = new StatusCheckLoop(2.0F, 800, APIS.CheckIfDeviceIsFree, abortEvent);
					_statusCheckLoop.OnStatusDeviceFree += ManualDiagFinished;
					_statusCheckLoop.OnMaxReplyAchieved += ManualDiagMaxReplyAchieved; 
					_statusCheckLoop.OnFunctionStopped += ManualDiagCheckStopped;
					_statusCheckLoop.CheckingStart();
				}
			}
			else {
				GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
			}
        }

        /// <summary>
        /// Only asks the loop to stop. The page resets through ManualDiagStop, which is reached
        /// from the loop's OnFunctionStopped or OnMaxReplyAchieved events.
        /// </summary>
        private void _manualDiagPanelController_OnStopClick(object sender, EventArgs e) {
            _statusCheckLoop?.CheckingStop();  // if not stopped and exsits
		}
		
        private void ManualDiagFinished( object sender, EventArgs e) {
			// The result read happens on its own thread so that the loop's event handler returns
			// at once.
			new Java.Lang.Thread(new Action(RunDataRead)).Start();
        }

        private void ManualDiagMaxReplyAchieved(object sender, EventArgs e) {
            ManualDiagStop();
        }

        private void ManualDiagCheckStopped(object sender, EventArgs e) {
            ManualDiagStop();
        }

		/// <summary>
		/// Progress goes to 90 while the results are read, and to 100 when they are shown.
		/// FunctionBusy is cleared only after the results are displayed.
		/// </summary>
		void RunDataRead() {
			_statusController.StepTo(90);
            _statusController.SetText(AppResources.DataRead);
			
            ApisDiagInfo apisConfig = new ApisDiagInfo(APIS.ManualDiagnosticsRead());
            _manualDiagDataController.UpdateDiagData(apisConfig.GetApisForcedDiagInfo());

			_statusController.StepTo(100);
			_statusController.SetText(AppResources.TestFinished);
			_statusController.FunctionBusy = false;
		}

        /// <summary>
        /// Used for both a timeout and a user stop. It halts the device's automatic function before
        /// it replaces the results with the interrupted placeholder.
        /// </summary>
        private void ManualDiagStop() {
            APIS.StopAutoFunction();
            ApisDiagInfo pv = new ApisDiagInfo(default(ForcedDiagnosticStatusEnum));
            ApisDiagInfoDataStruct di = pv.GetApisForcedDiagInterruptedInfo();
            _manualDiagDataController.UpdateDiagData(di);
            _statusController.StepTo(0);
            _statusController.SetText(AppResources.TestStopped);
            _statusController.FunctionBusy = false;
        }

        private void FunctionExit() {
            _statusCheckLoop?.CheckingStop();
        }

        /// <summary>
        /// Runs on the UI thread from OnDisappearing. It relies on OnAppearing having
        /// attached the handlers and created _tokenSource.
        /// </summary>
        private void PageExit() {
            FunctionExit();
            
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _tokenSource.Cancel();
        }

        //  Background Commands Status Page Callbacks

        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs) { }

        protected override void OnAppearing() {
            _sleepController.ActivateAutoSleepBrightModeOff();

            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            _tokenSource = new CancellationTokenSource();
            base.OnAppearing();
        }

        protected override void OnDisappearing() {
            PageExit();
            base.OnDisappearing();
        }

        private void CommandsRunnerOnCanceled(object sender,
            CommandEventArgs commandEventArgs) {
            _tokenSource.Cancel();
        }

        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner,
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner) {
            // The single-command factory is called twice: once to build the commands runner and
            // once for the stored field.
            _commandsRunner = commandsRunner(singleCommandRunner(this));
            _singleCommandRunner = singleCommandRunner(this);
        }

        private View GetView() {
            var s = _statusController.View();

            View mdController = _manualDiagPanelController.View();

            View mdResultPanel =  _manualDiagDataController.View();
			// The bottom margin leaves space below the results at the end of the scrolled content.
			mdResultPanel.Margin = new Thickness(0, 0, 0, 100);

			SectionGrid mainGrid = new SectionGrid();
            mainGrid.AddSection(AppResources.Status, s);
			mainGrid.AddSection(AppResources.ControlPanel, mdController);
            mainGrid.AddSection(AppResources.Results, mdResultPanel);
            
            return new ScrollView {
                Content = mainGrid,
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }
    }
}
