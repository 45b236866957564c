/*
 * Two pages drive a valve positioner through a dynamic step test. When constructed, the page reads
 * the reverse-input flag, travel limits and pressure-sensor presence on a background thread, and
 * keeps Start blocked until that read is done. Start first moves the actuator to the clamped begin
 * value through SetAckPosition. When that position is reached, a DynamicTest steps from the begin
 * to the end value, and each data refresh redraws the setpoint, position and pressure series on
 * the chart. Every finish path hands the device back to analog driving and clears the shared
 * FunctionBusy flag, which is the lock that stops a second function from starting.
 */
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa {
    using System;
    using Hart.Universal;
    using Xamarin.Forms;
    using SmartDeviceCommunicator.Controls;
    using SmartDeviceCommunicator.Runner;
    using System.Threading;
    using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
    using static Hart.TalbeRa.Commands.ApisCommand216;
    using SmartDeviceCommunicator.Domain;
    using static TimeLib.TimeFunctions;

    public class ExternalDynamicTestDiagPage : ContentPage {
        #region Controllers

        /// <summary>
        /// FunctionBusy on this controller is the page's only lock. It is set while the initial
        /// read or a test runs, and every start path checks it.
        /// </summary>
        private readonly StatusController _statusController = new StatusController();
        private readonly DynamicTestController _dynamicTestController = new DynamicTestController();

        #endregion

        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;
        private CancellationTokenSource _tokenSource;
        private readonly IScreenWake _sleepController;

        private readonly Hart.Universal.Device _device;
        private readonly Hart.CommandTransaction.IModem _modem;

        /// <summary>
        /// The same event object is passed to both SetAckPosition and DynamicTest, so one signal
        /// reaches whichever of them is running.
        /// </summary>
        private ManualResetEvent abortEvent = new ManualResetEvent(false);

        private ApisDevice APIS; // APIS communicaton lib
        /// <summary>
        /// Holds null until the initial read delivers the TravelLimits parameter. The start
        /// handlers read PvLo and PvHi from it.
        /// </summary>
        public ApisDevice.TravelLimits TravelLimits; // Actual Travel Limits
        public bool PressureSensor; // Press sensor installed

		/// <summary>
		/// When true, the clamping code mirrors the travel limits to 100 minus each limit before it
		/// compares setpoints.
		/// </summary>
		public bool RevIN;  // reverse INPUT 100-xx

		private SetAckPosition _setAckPosition;
		private DynamicTest _dynamicTest;

        /// <summary>
        /// Runs the steps in a required order. InitCommandsRunner must come before ApisDevice is
        /// built, because the device takes both runners. The handlers must be attached before the
        /// read thread starts, so no read result is missed.
        /// </summary>
        public ExternalDynamicTestDiagPage(Hart.CommandTransaction.IModem modem, Hart.Universal.Device device, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner) {
			_sleepController = DependencyService.Get<IScreenWake>();

			Content = GetView();

            _device = device;
            _modem = modem;

            InitCommandsRunner(singleCommandRunner, commandsRunner);

            APIS = new ApisDevice(_modem, _device, _singleCommandRunner, _commandsRunner);

            _dynamicTestController.OnStartClick += _dynamicTestController_OnStartClick;
            _dynamicTestController.OnStopClick += _dynamicTestController_OnStopClick;
            APIS.OnInitialApisParamReadExecuted += APIS_OnInitialApisParamReadExecuted;
            _statusController.SetRange(0, 100); // StatusController Set scale  0 to 100 %
            _statusController.StepTo(0); //  %
            _statusController.SetText("");

            // Runs the initial parameter read on a separate Java thread so that it does not hold
            // up page construction.
            new Java.Lang.Thread(new Action(th1Run)).Start();
        }

        void th1Run() {
            _statusController.FunctionBusy = true;
            _statusController.SetText(AppResources.DataRead);
            _statusController.StepTo(0); //  %
            // PressureSensor is requested last, and only its handler clears FunctionBusy. That
            // keeps Start blocked until RevIN and TravelLimits have been handled.
            APIS.InitialApisDataRead(new IApisParameter[] { new ApisDevice.ReverseParameters(), new ApisDevice.TravelLimits(), new ApisDevice.PressureSensor() });
        }

		void APIS_OnInitialApisParamReadExecuted(object sender, ApisDevice.InitialApisParamReadEventArgs e) {
			// Picks the case by matching the parameter's full runtime type name, with "+" marking
			// a nested type. A parameter whose name matches no case only updates progress.
			switch (e.parameter.GetType().ToString()) {
				case "SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.ApisDevice+ReverseParameters":
					RevIN = ((ApisDevice.ReverseParameters)e.parameter).RevIN;
					break;
				case "SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.ApisDevice+TravelLimits":
					TravelLimits = (ApisDevice.TravelLimits)e.parameter;
					break;
				case "SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.ApisDevice+PressureSensor":
					PressureSensor = ((ApisDevice.PressureSensor)e.parameter).enabled;
					_statusController.SetText(""); //  Ready
					_statusController.FunctionBusy = false;  // Now allow Button Click
					_dynamicTestController.PressureSensorEnabled = PressureSensor;
					break;
			}

            // Progress is pushed for every parameter, including ones that match no case.
            _statusController.StepTo((int)e.Progress);
        }

		/// <summary>
		/// After the user confirms that the actuator will move, this drives the device to the begin
		/// value. The step test itself starts later, from DynamicTestPositionAchieved.
		/// </summary>
		private async void _dynamicTestController_OnStartClick(object sender, EventArgs e) {
			if (!_statusController.FunctionBusy) {
				var result = await DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
				if (result) {
                    _statusController.FunctionBusy = true;
                    _statusController.StepTo(0);
                    _statusController.SetText(AppResources.TestStarted);

                    // Stops a positioning run left over from an earlier Start before a new
                    // SetAckPosition takes the field's place.
                    if (_setAckPosition != null) _setAckPosition.Stop();  // If previous position not achieved

                    // Point 1 Set Limiter if required
                    float setpointval0 = _dynamicTestController.TestBeginValue;
					// Clamps the begin value into the travel limits. For a normal input with PvLo
					// 10 and PvHi 90, a begin of 5 becomes 10. For a reversed input the window is
					// 100−PvHi to 100−PvLo, so a begin of 95 becomes 90. The second check runs
					// last, so it wins if both checks match.
					if (!RevIN) {
						if (_dynamicTestController.TestBeginValue < TravelLimits.PvLo) {
							setpointval0 = TravelLimits.PvLo;
						}
						if (_dynamicTestController.TestBeginValue > TravelLimits.PvHi) {
							setpointval0 = TravelLimits.PvHi;
						}
					} else {
						if (_dynamicTestController.TestBeginValue > (100.0f - TravelLimits.PvLo)) {
							setpointval0 = 100.0f - TravelLimits.PvLo;
						}
						if (_dynamicTestController.TestBeginValue < (100.0f - TravelLimits.PvHi)) {
							setpointval0 = 100.0f - TravelLimits.PvHi;
						}

					}
                     
                        // The numeric arguments are passed to SetAckPosition unchanged. The
                        // Achieved, NotAchieved and Stopped events below decide what happens next.
                        _setAckPosition = new SetAckPosition(APIS, setpointval0, 5.0f, 1000, AckPosFunctionEnum.DynamicTest, RevIN, true, _statusController, abortEvent);
                    _setAckPosition.PositionAchieved += DynamicTestPositionAchieved;
                    _setAckPosition.PositionNotAchieved += DynamicTestPositionNotAchieved;
                    _setAckPosition.FunctionStopped += DynamicTestPositionFunctionStopped;
                    _setAckPosition.Start();

                }
            } else {
				GraphicLib.MessageShow(AppResources.Attention, AppResources.DeviceIsBusy);
			}
        }


        /// <summary>
        /// Positioning was stopped before the test began, so the device goes back to analog driving
        /// and the lock is released.
        /// </summary>
        private void DynamicTestPositionFunctionStopped(object sender, EventArgs e) {
            APIS.AnalogDriving();
            _statusController.FunctionBusy = false;
            _statusController.SetText(AppResources.Aborted);
        }

        private void DynamicTestPositionNotAchieved(object sender, EventArgs e) {
            // The alert is marshalled to the UI thread because this handler is called from the
            // positioning object's events.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.Error, AppResources.SetPositionError, AppResources.Ok));

            APIS.AnalogDriving();
            _statusController.FunctionBusy = false;
        }

        /// <summary>
        /// Stops any earlier test. It then clamps both the begin and end values again, because only
        /// the begin value was clamped for positioning.
        /// </summary>
        private void DynamicTestPositionAchieved(object sender, EventArgs e) {
            if (_dynamicTest != null) _dynamicTest.TestStop();

            float setpointval0 = _dynamicTestController.TestBeginValue;
            float setpointval1 = _dynamicTestController.TestEndValue;
            if (!RevIN) {
				if (_dynamicTestController.TestBeginValue < TravelLimits.PvLo) {
					setpointval0 = TravelLimits.PvLo;
				}
				if (_dynamicTestController.TestBeginValue > TravelLimits.PvHi) {
					setpointval0 = TravelLimits.PvHi;
                }
				if (_dynamicTestController.TestEndValue < TravelLimits.PvLo) { 
					setpointval1 = TravelLimits.PvLo;
				}
				if (_dynamicTestController.TestEndValue > TravelLimits.PvHi) {
					setpointval1 = TravelLimits.PvHi;
				}
			} else {
				// Reversed example with PvLo 10 and PvHi 90: an end value of 3 is below 100−90, so
				// it is raised to 10.
				if (_dynamicTestController.TestBeginValue > (100.0f - TravelLimits.PvLo)) {
					setpointval0 = 100.0f - TravelLimits.PvLo;
				}
				if (_dynamicTestController.TestBeginValue < (100.0f - TravelLimits.PvHi)) {
					setpointval0 = 100.0f - TravelLimits.PvHi;
				}
				if (_dynamicTestController.TestEndValue > (100.0f - TravelLimits.PvLo)) {
					setpointval1 = 100.0f - TravelLimits.PvLo;
				}
				if (_dynamicTestController.TestEndValue < (100.0f - TravelLimits.PvHi)) {
					setpointval1 = 100.0f - TravelLimits.PvHi;
				}

			}


            // Test Start
            _dynamicTest = new DynamicTest(APIS, 
                        setpointval0, setpointval1, RevIN, _dynamicTestController.TestStepValue, _dynamicTestController.TestTimeStep, abortEvent);
            // The three handlers are attached before TestStart so that no refresh or end event is
            // missed.
            _dynamicTest.OnDataRefresh += OnDynamicDataRefresh;// Create data Refresh Event
            _dynamicTest.OnEndTest += OnDynamicTestEnd;// Create End of Test Event
            _dynamicTest.OnTestAborted += OnDynamicTestAborted;// Create Test Abort Event
            _dynamicTest.TestStart();
        }

        /// <summary>
        /// Both abort and normal end return the device to analog driving and clear FunctionBusy.
        /// They differ only in the status text.
        /// </summary>
        private void OnDynamicTestAborted(object sender, EventArgs e) {
            APIS.AnalogDriving();
            _statusController.FunctionBusy = false;
            _statusController.SetText(AppResources.Aborted);
        }

        private void OnDynamicTestEnd(object sender, EventArgs e) {
            APIS.AnalogDriving();
            _statusController.FunctionBusy = false;
            _statusController.SetText(AppResources.FunctionEnd);
        }

        private void OnDynamicDataRefresh(object sender, EventArgs e) {
            DynamicTestUpdate();
        }

        /// <summary>
        /// Redraws the chart and results from all samples gathered so far. The axis and series are
        /// rebuilt only when more than two samples exist, while results and progress are always
        /// refreshed.
        /// </summary>
        private void DynamicTestUpdate() {
            float t1 = 1; //  Minimal 1 sec 
            if (_dynamicTest.DynamicTestData.Count > 2) {
                _dynamicTestController.DiagnosticTestChartXDataMin = 0;
                // The expected test length is PointsNo × TimeInterval. For example, 20 points at 2
                // s set the X maximum to 40.
                t1 = ((float)(_dynamicTest.PointsNo * _dynamicTest.TimeInterval));
                _dynamicTestController.DiagnosticTestChartXDataMax = t1;
                // Aims for about 16 grid lines. 40 / 16 = 2.5 rounds up to 3, so lines appear
                // every 3 and labels every 6.
                float xScaleVal = (int)Math.Ceiling(((float)(_dynamicTest.PointsNo * _dynamicTest.TimeInterval / 16)));
                _dynamicTestController.DiagnosticTestChartXScaleLinesInterval = xScaleVal;
                _dynamicTestController.DiagnosticTestChartXScaleLabelInterval = xScaleVal *2;
                _dynamicTestController.DynamicTestChartLength = (_dynamicTest.DynamicTestData.Count);

                for (int i = 0; i < (_dynamicTest.DynamicTestData.Count); i++) {
                    // X is the elapsed value DeltaTimeSeconds gives between sample i and the first
                    // sample. If the samples run past the planned length, the axis maximum grows
                    // to fit them.
                    var tim = DeltaTimeSeconds(_dynamicTest.DynamicTestData[i].time, _dynamicTest.DynamicTestData[0].time);
                    if (t1 < tim) {
                        t1 = tim;
                        _dynamicTestController.DiagnosticTestChartXDataMax = t1;
                    }
                    _dynamicTestController.DynamicTestSeriesDataX(tim, i);
                    _dynamicTestController.DynamicTestSPSeriesDataY(_dynamicTest.DynamicTestData[i].SP, i);
                    _dynamicTestController.DynamicTestPVSeriesDataY(_dynamicTest.DynamicTestData[i].PV, i);
                    _dynamicTestController.DynamicTestPPSeriesDataY(_dynamicTest.DynamicTestData[i].PP, i);
                };
                _dynamicTestController.DynamicTestSeriesVisibleStart=0;
				_dynamicTestController.DynamicTestSeriesVisibleLength = _dynamicTest.DynamicTestData.Count;
            }

            _dynamicTestController.ResultsUpdate(_dynamicTest);

            _statusController.StepTo((int)_dynamicTest.progress);
            // The step text is shown only while points remain, so the final status text set by the
            // end handler is not overwritten.
            if (_dynamicTest.ActualPoint < _dynamicTest.PointsNo) {
                _statusController.SetText(AppResources.StepToPosition + ": " + _dynamicTest.SPvalue.ToString("0.0") + "%");
            }
            _dynamicTestController.DynamicTestChartRefresh();
        }

        private void _dynamicTestController_OnStopClick(object sender, EventArgs e) {
            DynamicTestExit();
        }

        /// <summary>
        /// Stop can be pressed during positioning or during the test, so both are stopped if they
        /// exist. Analog driving is restored only when the device reports the DigitalDriving flag.
        /// </summary>
        private void DynamicTestExit() {
            _setAckPosition?.Stop();  // if not stopped and exsits
            _dynamicTest?.TestStop();  // if not stopped and exsits
            if (APIS.DeviceFuntionStatus.HasFlag(ApisDevice.FuntionEnum.DigitalDriving)) APIS.AnalogDriving();

        }

        private void FunctionExit() {
            abortEvent.Set();
            DynamicTestExit();
        }

        /// <summary>
        /// Runs on the UI thread from OnDisappearing; the function is stopped on a background
        /// thread, since that may wait on a device command. It relies on OnAppearing having
        /// attached the handlers and created _tokenSource.
        /// </summary>
        private void PageExit() {
            new Java.Lang.Thread(FunctionExit).Start();
            
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _tokenSource.Cancel();
        }

        //  Background Commands Status Page Callbacks

        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs) { }

        protected override void OnAppearing() {
            // Keeps the screen awake while the page is visible. PageExit turns auto-sleep back on.
            _sleepController.ActivateAutoSleepBrightModeOff();

            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            // A new token source is created each time the page appears, because PageExit cancels
            // the previous one.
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

        /// <summary>
        /// Builds the status panel and the test control panel as two sections in a vertically
        /// scrolling grid.
        /// </summary>
        private View GetView() {
            var s = _statusController.View();

            View dtController = _dynamicTestController.View();
                        
            SectionGrid mainGrid = new SectionGrid();
            mainGrid.AddSection(AppResources.Status, s);
            mainGrid.AddSection(AppResources.ControlPanel, dtController);
            
            return new ScrollView {
                Content = mainGrid,
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }
    }
}
