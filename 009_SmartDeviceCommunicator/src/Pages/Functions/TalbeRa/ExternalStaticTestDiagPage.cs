/*
 * Runs a static diagnostic test on a HART device through ApisDevice and shows its status, controls
 * and result charts. The constructor starts a background read of three device parameters, and each
 * result returns through APIS_OnInitialApisParamReadExecuted, which stores it and rebuilds the
 * view once the pressure-sensor flag is known. Start asks for confirmation, then SetAckPosition
 * moves the actuator to the start position; when that position is reached, a StaticTest runs and
 * pushes its points into the charts on every refresh. The end, abort and failure paths all call
 * APIS.AnalogDriving and clear StatusController.FunctionBusy, the flag that gates new starts.
 * Leaving the page sets abortEvent and stops any running step on a background thread.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using Hart.CommandTransaction;
using Hart.Universal;
using SmartDeviceCommunicator.Controls;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Annotations;
using SmartDeviceCommunicator.Runner;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa {
    public class ExternalStaticTestDiagPage : ContentPage {

        #region Fields

        /// <summary>
        /// Both runners come from InitCommandsRunner and must exist before ApisDevice is built in
        /// the constructor.
        /// </summary>
        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;
        /// <summary>
        /// Recreated on each OnAppearing, and cancelled by the runner's Canceled event or by
        /// PageExit.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        private readonly IScreenWake _sleepController;

        private readonly Hart.Universal.Device _device;
        private readonly IModem _modem;
        private ApisDevice APIS;

        /// <summary>
        /// These three fields stay at their defaults until the initial parameter read reports each
        /// value; the start handler reads TravelLimits.PvLo, so that read must have finished first.
        /// </summary>
        public ApisDevice.TravelLimits TravelLimits = null;
        public bool PressureSensor = false;
        public bool RevIN = false;

        private StatusController _statusController = new StatusController();
        private StaticTestController _staticTestController = new StaticTestController();

        /// <summary>
        /// Holds the current positioning step; a new start stops the previous one before replacing
        /// it.
        /// </summary>
        private SetAckPosition _setAckPosition = null;

        /// <summary>
        /// Holds the current test run; reaching the position stops any previous run before a new
        /// one is created.
        /// </summary>
        StaticTest _staticTest = null;

        /// <summary>
        /// Passed to both SetAckPosition and StaticTest, and set by FunctionExit when the page
        /// leaves.
        /// </summary>
        ManualResetEvent abortEvent = new ManualResetEvent(false);

        #endregion


        #region Constructors

        /// <summary>
        /// The order matters: the runners must exist before ApisDevice receives them, and the
        /// handlers are attached before the read thread starts, so no parameter result is missed.
        /// </summary>
        public ExternalStaticTestDiagPage(IModem modem, Hart.Universal.Device device, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner) {
            this._sleepController = DependencyService.Get<IScreenWake>();
            this.Content = this.GetView(false);

            this._device = device;
            this._modem = modem;

            this.InitCommandsRunner(singleCommandRunner, commandsRunner);

            this.APIS = new ApisDevice(this._modem, this._device, _singleCommandRunner, _commandsRunner);

            this._staticTestController.OnStartClick += this._staticTestController_OnStartClick;
            this._staticTestController.OnStopClick += this._staticTestController_OnStopClick;

            this.APIS.OnInitialApisParamReadExecuted += this.APIS_OnInitialApisParamReadExecuted;


            // The status bar runs from 0 to 100, matching the progress values reported by the read
            // and by the test.
            this._statusController.SetRange(0, 100);
            this._statusController.StepTo(0);
            this._statusController.SetText("");

            // The parameter read runs off the UI thread, and its results come back through the
            // APIS event.
            new Java.Lang.Thread(th1Run).Start();
        }

        #endregion

        #region Eventhandlers

        

        /// <summary>
        /// FunctionBusy is set here and cleared only when the PressureSensor result arrives, so a
        /// Start click while the read runs gets the busy message.
        /// </summary>
        private void th1Run() {
            this._statusController.FunctionBusy = true;
            this._statusController.SetText(AppResources.DataRead);
            this._statusController.StepTo(0);
            this.APIS.InitialApisDataRead(new IApisParameter[]
            {
                new ApisDevice.ReverseParameters(),
                new ApisDevice.TravelLimits(),
                new ApisDevice.PressureSensor()
            });
        }


        /// <summary>
        /// Matches on the exact runtime type, so subclasses of these parameter types fall through.
        /// PressureSensor is treated as the last result: it clears the busy state and rebuilds
        /// Content on the main thread, with the pressure charts included only when the sensor is
        /// enabled. Progress is stepped for every result, matched or not.
        /// </summary>
        private void APIS_OnInitialApisParamReadExecuted(object sender, ApisDevice.InitialApisParamReadEventArgs e) {
            if (e.parameter.GetType() == typeof(ApisDevice.ReverseParameters)) {


                this.RevIN = ((ApisDevice.ReverseParameters)e.parameter).RevIN;

            } else if (e.parameter.GetType() == typeof(ApisDevice.TravelLimits)) {

                this.TravelLimits = (ApisDevice.TravelLimits)e.parameter;

            } else if (e.parameter.GetType() == typeof(ApisDevice.PressureSensor)) {

                this.PressureSensor = ((ApisDevice.PressureSensor)e.parameter).enabled;

                this._statusController.SetText("");
                this._statusController.FunctionBusy = false;

                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    this.Content = this.GetView(PressureSensor);
                });
            }
            this._statusController.StepTo((int)e.Progress);
        }


        /// <summary>
        /// Runs only when no function is busy. The confirmation task is awaited before its Result
        /// is read, so reading Result does not block.
        /// </summary>
        private async void _staticTestController_OnStartClick(object sender, EventArgs e) {

            if (!this._statusController.FunctionBusy) {

                var A = this.DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
                await A;


                if (A.Result) {
                    this._statusController.FunctionBusy = true;
                    this._statusController.StepTo(0);
                    this._statusController.SetText(AppResources.TestStarted);

                    if (_setAckPosition != null) {
                        _setAckPosition.Stop();
                    }

                    // The start target is the low travel limit, mirrored when the input is
                    // reversed: PvLo 10 with RevIN true gives p = 90.
                    float p = TravelLimits.PvLo;

                    if (this.RevIN == true) {
                        p = 100-TravelLimits.PvLo;
                    }


                    // The status controller and abortEvent are shared, so the positioning step can
                    // report progress and see a page exit.
                    this._setAckPosition = new SetAckPosition(this.APIS,
                        p,
                        5f,
                        1000,
                        15,
                        RevIN,
                        true,
                        this._statusController,
                        abortEvent);


                    // These three handlers are the only way positioning leads into the test or
                    // back to analog driving.
                    this._setAckPosition.PositionAchieved += this.StaticTestPositionAchieved;
                    this._setAckPosition.PositionNotAchieved += this.StaticTestPositionNotAchieved;
                    this._setAckPosition.FunctionStopped += this.StaticTestPositionFunctionStopped;

                    this._setAckPosition.Start();
                }
            } else {
                GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
            }

        }

        /// <summary>
        /// The alert is only queued on the main thread, so AnalogDriving and the busy reset run
        /// without waiting for the user to close it.
        /// </summary>
        private void StaticTestPositionNotAchieved(object sender, EventArgs e) {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                await this.DisplayAlert(AppResources.Error, AppResources.SetPositionError, AppResources.Ok);
            });
            this.APIS.AnalogDriving();
            this._statusController.FunctionBusy = false;
        }

        /// <summary>
        /// Also handles StaticTest.OnTestAborted, so an aborted positioning step and an aborted
        /// test end in the same state.
        /// </summary>
        private void StaticTestPositionFunctionStopped(object sender, EventArgs e) {
            this.APIS.AnalogDriving();
            this._statusController.FunctionBusy = false;
            this._statusController.SetText(AppResources.Aborted);
        }



        /// <summary>
        /// The test uses the unmirrored PvLo and PvHi together with RevIN, and takes its step size
        /// and time step from the control panel.
        /// </summary>
        private void StaticTestPositionAchieved(object sender, EventArgs e) {
            if (_staticTest != null) {
                _staticTest.TestStop();
            }
            this._staticTest = new StaticTest(this.APIS,
                this.RevIN,
                _staticTestController.TestStepValue,
                TravelLimits.PvLo,
                TravelLimits.PvHi,
                _staticTestController.TestTimeStep,
                abortEvent);

            this._staticTest.OnEndTest += this.StaticTestOnEndTest;
            this._staticTest.OnDataRefresh += this.StaticTestOnDataRefresh;
            this._staticTest.OnTestAborted += this.StaticTestPositionFunctionStopped;


            this._staticTest.TestStart();
        }

        private void StaticTestOnDataRefresh(object sender, EventArgs e) {
            this.StaticTestUpdate();
        }

        /// <summary>
        /// Every refresh redraws all points from 0 to ActualPoint. The rise pass reads ResultsN,
        /// and when RevDir is set the fall pass reads ResultsR. Chart lengths are set to PointsNo
        /// only at the first rise point.
        /// </summary>
        public void StaticTestUpdate() {
			if (_staticTest.ActualPoint == 0 && _staticTest.RevDir == false) {
				_staticTestController.StaticTestChartLength = _staticTest.PointsNo;
                _staticTestController.PressureTestChartLength = _staticTest.PointsNo;
            }
            for (int i = 0; i <= _staticTest.ActualPoint; i++) {
                if (_staticTest.RevDir == false) {
                    _staticTestController.StaticTestChartSerieX(_staticTest.ResultsN[i].SP, i);
                    _staticTestController.StaticTestChartRiseDirectionSerieY(_staticTest.ResultsN[i].PV, i);
                    _staticTestController.StaticTestChartRiseDirectionErrorSerieY(_staticTest.ResultsN[i].EE, i);
                    // The rise window grows from the start: with ActualPoint 3, points 0 to 3 are
                    // visible, giving a length of 4.
                    _staticTestController.StaticTestChartRiseDirectionVisibleStart = 0;
                    _staticTestController.StaticTestChartRiseDirectionVisibleLength = _staticTest.ActualPoint + 1;


                    _staticTestController.PressureTestChartRiseSerieX(_staticTest.ResultsN[i].PV, i);
                    _staticTestController.PressureTestChartRiseDirectionSerieY(_staticTest.ResultsN[i].Press, i);
                    _staticTestController.PressureTestChartRiseDirectionVisibleStart = 0;
                    _staticTestController.PressureTestChartRiseDirectionVisibleLength = _staticTest.ActualPoint + 1;




				}
				else {
                    _staticTestController.StaticTestChartFallDirectionSerieY(_staticTest.ResultsR[i].PV, i);
                    _staticTestController.StaticTestChartFallDirectionErrorSerieY(_staticTest.ResultsR[i].EE, i);
                    // The fall window runs from ActualPoint to the end: with PointsNo 11 and
                    // ActualPoint 3, it starts at 3 with a length of 8.
                    _staticTestController.StaticTestChartFallDirectionVisibleStart = _staticTest.ActualPoint;
					_staticTestController.StaticTestChartFallDirectionVisibleLength = _staticTest.PointsNo - _staticTest.ActualPoint;

                    _staticTestController.PressureTestChartFallSerieX(_staticTest.ResultsR[i].PV, i);
                    _staticTestController.PressureTestChartFallDirectionSerieY(_staticTest.ResultsR[i].Press, i);
                    _staticTestController.PressureTestChartFallDirectionVisibleStart = _staticTest.ActualPoint;
                    _staticTestController.PressureTestChartFallDirectionVisibleLength = _staticTest.PointsNo - _staticTest.ActualPoint;


                }
			}

            // The results panel, progress bar and chart redraw follow the point updates, so each
            // refresh shows one consistent set of data.
            _staticTestController.ResultsUpdate(_staticTest);


            _statusController.StepTo((int)_staticTest.progress);

            _staticTestController.StaticTestChartRefresh();
		}

        /// <summary>
        /// A normal finish ends like the other paths, but reports FunctionEnd instead of Aborted.
        /// </summary>
        private void StaticTestOnEndTest(object sender, EventArgs e) {
            this.APIS.AnalogDriving();
            this._statusController.FunctionBusy = false;
            this._statusController.SetText(AppResources.FunctionEnd);
        }

        private void _staticTestController_OnStopClick(object sender, EventArgs e) {
            this.StaticTestExit();
        }

        /// <summary>
        /// Either step may never have started, hence the null-conditional calls. AnalogDriving is
        /// called only while the DigitalDriving flag is set.
        /// </summary>
        private void StaticTestExit() {
            _setAckPosition?.Stop();
            _staticTest?.TestStop();


            if (this.APIS.DeviceFuntionStatus.HasFlag(ApisDevice.FuntionEnum.DigitalDriving)) {
                this.APIS.AnalogDriving();
            }

        }


        #endregion

        #region Functions

        /// <summary>
        /// Signals the shared abortEvent before stopping the positioning step and the test.
        /// </summary>
        private void FunctionExit() {
            abortEvent.Set();
            StaticTestExit();
        }


        #endregion



        #region Helpers

        /// <summary>
        /// Runs from OnDisappearing; the test is stopped on a background thread, since that may
        /// wait on a device command. It undoes the subscriptions and screen-wake change made in
        /// OnAppearing.
        /// </summary>
        private void PageExit() {
            new Java.Lang.Thread(this.FunctionExit).Start();

            this._sleepController.ActivateAutoSleepBrightModeOn();
            this._commandsRunner.CommandExecuted -= this.CommandsRunnerOnCommandExecuted;
            this._commandsRunner.Canceled -= this.CommandsRunnerOnCanceled;
            // Cancels the source created by the last OnAppearing.
            this._tokenSource.Cancel();
        }


        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs) {

        }

        /// <summary>
        /// The screen stays awake while the page is shown. These subscriptions are undone in
        /// PageExit, and each appearance gets a fresh token source.
        /// </summary>
        protected override void OnAppearing() {
            this._sleepController.ActivateAutoSleepBrightModeOff();
            this._commandsRunner.Canceled += this.CommandsRunnerOnCanceled;

            this._commandsRunner.CommandExecuted += this.CommandsRunnerOnCommandExecuted;
            this._tokenSource = new CancellationTokenSource();

            base.OnAppearing();
        }


        protected override void OnDisappearing() {

            this.PageExit();

            base.OnDisappearing();
        }

        

        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs) {
            this._tokenSource.Cancel();
        }

        /// <summary>
        /// The single-runner factory is called twice, so _singleCommandRunner comes from a second
        /// call instead of reusing the runner wrapped by _commandsRunner.
        /// </summary>
        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner) {
            this._commandsRunner = commandsRunner(singleCommandRunner(this));
            this._singleCommandRunner = singleCommandRunner(this);
        }


        /// <summary>
        /// Called twice: the constructor passes false before the sensor flag is known, and the
        /// parameter handler passes the value it read. Each call asks the same controllers for
        /// their views again.
        /// </summary>
        private View GetView(bool PressureSensorViewEnabled) {
            var statusView = this._statusController.View();
            var ExternalStaticTestView = this._staticTestController.View(PressureSensorViewEnabled);


            SectionGrid vGrid = new SectionGrid();
            vGrid.AddSection(AppResources.Status, statusView);
            vGrid.AddSection(AppResources.ControlPanel, ExternalStaticTestView);

            return new ScrollView()
            {
                Content = vGrid,
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }



        #endregion


    }
}
