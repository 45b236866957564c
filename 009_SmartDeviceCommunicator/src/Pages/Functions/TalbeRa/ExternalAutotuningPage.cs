/*
 * Runs a guided tuning session on an actuator over a HART modem. The constructor builds the chart
 * view and an ApisDevice, then a background thread reads the reverse, travel-limit and
 * pressure-sensor settings before the start button is enabled. A start click leads through a
 * stroke (StatusCheckLoop on software revision 1, SmartStrokeFunction from revision 2), then a
 * SpeedTest, then pressure tuning for double-acting actuators, then a move to a start position and
 * repeated AutoTuning steps. Each stage is started from the previous stage's success event. Every
 * stage shares abortEvent, which AutotuningExit sets to stop whatever is running, and failure or
 * stop paths hand the actuator back to analog driving and clear FunctionBusy.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Hart.Universal;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class ExternalAutotuningPage : ContentPage
    {
        /// <summary>
        /// Built in InitCommandsRunner from the factories passed to the constructor; its Canceled
        /// and CommandExecuted handlers are attached in OnAppearing and removed in PageExit.
        /// </summary>
        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;
        /// <summary>
        /// Replaced with a new source on every OnAppearing, and cancelled by PageExit or when the
        /// commands runner reports a cancellation.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// Resolved through DependencyService; auto-sleep is switched off while the page is shown
        /// and back on when it leaves.
        /// </summary>
        private readonly IScreenWake _sleepController;
        private readonly Hart.Universal.Device _device;
        private readonly Hart.CommandTransaction.IModem _modem;

        /// <summary>
        /// Used only on software revision 1, to poll the device until the stroke started in
        /// SpanBeforeTuningFunction has finished.
        /// </summary>
        private ApisCommon.StatusCheckLoop _statusCheckLoop;

        private Common.ApisDevice APIS;
        /// <summary>
        /// Filled by the initial parameter read. On a start click, limits narrower than 0 to 100
        /// trigger a prompt to widen them before tuning.
        /// </summary>
        public Common.ApisDevice.TravelLimits TravelLimits;
        /// <summary>
        /// True when the initial read reports the pressure sensor enabled; passed to
        /// SmartStrokeFunction.
        /// </summary>
        public bool PressureSensor;
        /// <summary>
        /// Reverse setting from the initial read, handed to each SetAckPosition and AutoTuning.
        /// </summary>
        public bool RevIN;


        private SpeedTest _speedTest;
        private AutoTuning _autoTuning;
        private SmartStrokeFunction _smartStroke;
        private Common.SetAckPosition _setAckPosition;
        private IPressureTune _pressureTune;

        /// <summary>
        /// Controller parameters the final AutoTuning run starts from: theoretical values computed
        /// from the speed test, or on a dynamic-only run the settings read back from the device.
        /// </summary>
        private Common.ApisDevice.ControllerParameters AutoTuningStartParameters;

        /// <summary>
        /// Set only on software revision 1, around the stroke, to estimate ApproxTravelTime in
        /// TuningSpeedTestStart.
        /// </summary>
        private DateTime BeginTime, EndTime;

        /// <summary>
        /// Either 30 or 70 when chosen from the current position, and fixed at 30 on the paths that
        /// apply no position rule.
        /// </summary>
        private float TuningStartPosition;
        private float ApproxTravelTime;

        /// <summary>
        /// Calls the given handler synchronously with this page as sender, so one stage can start
        /// the next without that stage's own event firing.
        /// </summary>
        private void RaiseEvent(EventHandler<EventArgs> e)
        {
            if (e != null)
            {
                EventArgs args = new EventArgs();
                e.Invoke(this, args);
            }
        }

        private AutotuningController _autotuningController = new AutotuningController();
        /// <summary>
        /// Starts unsignalled, is reset on each confirmed start and set by AutotuningExit. The same
        /// instance goes to every stroke, test, positioning and tuning object, so one Set reaches
        /// whichever is running.
        /// </summary>
        private ManualResetEvent abortEvent = new ManualResetEvent(false);

        public ExternalAutotuningPage(Hart.CommandTransaction.IModem modem, Hart.Universal.Device device, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _sleepController = DependencyService.Get<IScreenWake>();
            _device = device;
            _modem = modem;
             
            Content = GetView();
            // The runners must exist before the ApisDevice below, which is created with them.
            InitCommandsRunner(singleCommandRunner, commandsRunner);

            APIS = new Common.ApisDevice(_modem, _device, _singleCommandRunner, _commandsRunner);
            // Handlers are attached before the read thread starts, so no progress or result event
            // from the initial read is missed.
            APIS.OnDataRecordPartReady += APIS_OnDataRecordPartReady;
            APIS.OnDataRecordReadCanceled += APIS_OnDataRecordReadCanceled;
            _autotuningController.OnStartClick += _autotuningController_OnStartClick;

            APIS.OnInitialApisParamReadExecuted += APIS_OnInitialApisParamReadExecuted;

            //The following order is important
            _autotuningController.FunctionEnabled = false;
            _autotuningController.SetRange(0, 100);

            (new Java.Lang.Thread(th1Run)).Start();
        }

        /// <summary>
        /// Runs on a Java thread, so the initial device read does not block the UI thread. Results
        /// arrive one per parameter through APIS_OnInitialApisParamReadExecuted.
        /// </summary>
        void th1Run()
        {
            _autotuningController.FunctionBusy = true;
            _autotuningController.SetText(AppResources.DataRead);
            _autotuningController.StepTo(0);
            // PressureSensor is the last entry, and its result is the only one that clears the
            // status text and enables the start button.
            APIS.InitialApisDataRead(new Common.IApisParameter[] { new Common.ApisDevice.ReverseParameters(), new Common.ApisDevice.TravelLimits(), new Common.ApisDevice.PressureSensor() });
        }

        void APIS_OnInitialApisParamReadExecuted(object sender, Common.ApisDevice.InitialApisParamReadEventArgs e)
        {
            // Compares exact runtime types, so a subclass of one of these parameter types would
            // only update the progress.
            if (e.parameter.GetType() == typeof(Common.ApisDevice.ReverseParameters))
            {
                RevIN = ((Common.ApisDevice.ReverseParameters)e.parameter).RevIN;
            }
            else if (e.parameter.GetType() == typeof(Common.ApisDevice.TravelLimits))
            {
                TravelLimits = (Common.ApisDevice.TravelLimits)e.parameter;
            }
            else if (e.parameter.GetType() == typeof(Common.ApisDevice.PressureSensor))
            {
                PressureSensor = ((Common.ApisDevice.PressureSensor)e.parameter).enabled;
                _autotuningController.SetText("");
                _autotuningController.FunctionEnabled = true;
                _autotuningController.FunctionBusy = false;
            }

            // Runs for every parameter, whatever its type.
            _autotuningController.StepTo((int)e.Progress);
        }

        #region Events reactions
        /// <summary>
        /// Each part of a monitoring data record redraws the whole chart from all records marked
        /// ready so far.
        /// </summary>
        void APIS_OnDataRecordPartReady(object sender, Common.ApisDevice.DataPartReadEventArgs e)
        {
            DataReadUpdate(APIS, APIS.MonitoringDRNoRecords, APIS.MonitoringDRSamplingTime);
            _autotuningController.StepTo((int)e.Progress);
        }

        /// <summary>
        /// Ends the busy state and shows the aborted text; nothing on the device is changed here.
        /// </summary>
        void APIS_OnDataRecordReadCanceled(object sender, EventArgs e)
        {
            _autotuningController.FunctionBusy = false;
            _autotuningController.SetText(AppResources.Aborted);
        }

        /// <summary>
        /// Plots records in order from index 0 and stops at the first one that is not DataReady, so
        /// only a ready prefix is shown. The x value of record i is i times DRSamplingTime divided
        /// by 1000: with 50 as sampling time, record 20 sits at 1.0. Any exception while plotting
        /// is swallowed and leaves the chart as far as it got.
        /// </summary>
        public void DataReadUpdate(Common.ApisDevice device, ushort DRNoRecords, ushort DRSamplingTime)
        {
            if (_autotuningController != null)
            {
                try
                {
                    float cas = 1;
                    _autotuningController.DataReadChartLength = DRNoRecords;
                    _autotuningController.DataReadChartXDataMin = 0;
                    int i;
                    for (i = 0; i < DRNoRecords; i++)
                    {
                        if (!device.DataRecord[i].DataReady)
                        {
                            break;
                        }
                        cas = i * (float)DRSamplingTime / 1000;
                        _autotuningController.DataReadChartSeriesDataX(cas, i);
                        _autotuningController.DataPvChartSeriesDataY(device.DataRecord[i].PV, i);
                        _autotuningController.DataSpChartSeriesDataY(device.DataRecord[i].SP, i);
                        _autotuningController.DataPPChartSeriesDataY(device.DataRecord[i].PP, i);
                    }
                    // After the loop i is the count of ready records plotted, or DRNoRecords when
                    // all are ready.
                    _autotuningController.DataReadChartVisibleLength = i;
                    // The axis spans the full record even if only part is ready: with 201 records
                    // and 50 as sampling time the maximum is 10.0, grid lines fall every 1.0 and
                    // labels every 2.0, a tenth and a fifth of the span.
                    _autotuningController.DataReadChartXDataMax = (DRNoRecords - 1) * DRSamplingTime * 0.001F;
                    _autotuningController.DataReadChartXScaleLinesInterval = (DRNoRecords - 1) * DRSamplingTime * 0.0001F;
                    _autotuningController.DataReadChartXScaleLabelInterval = (DRNoRecords - 1) * DRSamplingTime * 0.0002F;
                    _autotuningController.DataReadChartRefresh();
                }
                catch
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// The same button starts and stops: when its text colour is red the click is taken as a
        /// stop request and goes to AutotuningExit.
        /// </summary>
        async void _autotuningController_OnStartClick(object sender, EventArgs e)
        {
            if (((Button)sender).TextColor != Color.Red)
            {
                Boolean permission = false;
                // The first confirmation warns that the actuator will move; Cancel ends the
                // handler with nothing sent to the device.
                Task<Boolean> t1 = DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
                await t1;
                if (t1.Result)
                {
                    // Limits such as PvLo 5 and PvHi 100 trigger a second prompt. Confirming
                    // writes 0 and 100 before tuning; declining leaves permission false, so
                    // nothing starts.
                    if ((TravelLimits.PvLo > 0) || (TravelLimits.PvHi < 100))
                    {
                        t1 = DisplayAlert(AppResources.Attention, AppResources.TuningTravelLimitsQuestion, AppResources.Ok, AppResources.Cancel);
                        await t1;
                        if (t1.Result)
                        {
                            permission = true;
                            APIS.TravelLimitsWrite(new Common.ApisDevice.TravelLimits() { PvLo = 0, PvHi = 100 });
                        }
                    }
                    else
                    {
                        permission = true;
                    }

                    if (permission)
                    {
                        // Clears any abort left from an earlier run; without this every new stage
                        // would see the event already set.
                        abortEvent.Reset();
                        // A dynamic-only test skips the stroke and calls TuningSpeedTestStart
                        // directly.
                        if (!_autotuningController.DynamicTestOnly)
                        {
                            SpanBeforeTuningFunction();
                        }
                        else
                        {
                            RaiseEvent(TuningSpeedTestStart);

                        }
                    }
                }
            }
            else
            {
                AutotuningExit();
            }
        }

        /// <summary>
        /// Stops whichever function objects have been created, signals abortEvent, cancels a
        /// monitoring read and then undoes device modes according to the status flags. Called on
        /// the stop click and, on page exit, from a background thread.
        /// </summary>
        private void AutotuningExit()
        {
            /// Toto je treba aby sa dalo predcasne ukoncit testovanie pridane 20.7.2020
            if (_smartStroke != null) _smartStroke.Stop();
            if (_speedTest != null) _speedTest.Stop();
            if (_setAckPosition != null) _setAckPosition.Stop();
            if (_autoTuning != null) _autoTuning.Stop();
            if (_pressureTune != null) _pressureTune.Stop();
            // Set after the Stop calls, so stages that received abortEvent can also leave,
            // including a StatusCheckLoop, which has no Stop call here.
            abortEvent.Set();

            APIS.MonitoringReadCancel();
            // Either the Down or the Up flag leads to VentFillChamberExit; digital driving is
            // switched back to analog.
            if (APIS.DeviceFuntionStatus.HasFlag(Common.ApisDevice.FuntionEnum.Down))
            {
                APIS.VentFillChamberExit();
            }
            if (APIS.DeviceFuntionStatus.HasFlag(Common.ApisDevice.FuntionEnum.Up))
            {
                APIS.VentFillChamberExit();
            }
            if (APIS.DeviceFuntionStatus.HasFlag(Common.ApisDevice.FuntionEnum.DigitalDriving))
            {
                APIS.AnalogDriving();
            }
        }

        /// <summary>
        /// Marks the function busy and starts the stroke that precedes the speed test; the stroke's
        /// success event leads to TuningSpeedTestStart.
        /// </summary>
        private void SpanBeforeTuningFunction()
        {
            _autotuningController.FunctionBusy = true;
            if (APIS.SoftwareRevision == 1)
            {
                APIS.StartStrokeFunction();
                // Taken right after the stroke command, so the time until the device reports free
                // covers the stroke on revision 1.
                BeginTime = DateTime.Now;
                _statusCheckLoop = new ApisCommon.StatusCheckLoop(2, 150, APIS.CheckIfDeviceIsFree, abortEvent);
                // A free device means the stroke has finished and the speed test can start;
                // reaching the maximum reply count or a stop only clears the busy state.
                _statusCheckLoop.OnStatusDeviceFree += TuningSpeedTestStart;
                _statusCheckLoop.OnMaxReplyAchieved += AutoFunctionMaxReplyAchieved;
                _statusCheckLoop.OnFunctionStopped += AutoFunctionLoopStopped;
                _statusCheckLoop.CheckingStart();
            }
            else if (APIS.SoftwareRevision >= 2)
            {
                // From revision 2 the stroke is done by SmartStrokeFunction, whose
                // ApproxTravelTime and Speed are used later in TuningSpeedTestStart.
                _smartStroke = new SmartStrokeFunction(APIS, PressureSensor, 30, abortEvent, _autotuningController);
                _smartStroke.TestOK += TuningSpeedTestStart;
                _smartStroke.FunctionStopped += AutoFunctionLoopStopped;
                _smartStroke.LowSensorRange += SmartStrokeLowSensorRange;
                _smartStroke.TestTimeOut += SmartStrokeTimeOut;
                // For a double-acting actuator the PressureTun4 start pressures A and B are
                // written before the stroke.
                if (APIS.ActuatorType == Common.ApisDevice.ActuatorActingType.Double)
                {
                    APIS.PressABSettingsWrite(PressureTun4.StartPIDParameters(APIS.SoftwareRevision).PressA, PressureTun4.StartPIDParameters(APIS.SoftwareRevision).PressB);
                }
                _smartStroke.Start();
            }
        }

        void AutoFunctionMaxReplyAchieved(object sender, EventArgs e)
        {
            _autotuningController.FunctionBusy = false;
        }

        /// <summary>
        /// BeginInvokeOnMainThread posts the alert and returns at once, so FunctionBusy is cleared
        /// without waiting for the user to close it.
        /// </summary>
        void SmartStrokeTimeOut(object sender, EventArgs e)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.Error, AppResources.TimeOutError, AppResources.Ok));
            _autotuningController.FunctionBusy = false;
        }

        void SmartStrokeLowSensorRange(object sender, EventArgs e)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.Error, AppResources.SensorRangeError, AppResources.Ok));
            _autotuningController.FunctionBusy = false;
        }

        void AutoFunctionLoopStopped(object sender, EventArgs e)
        {
            _autotuningController.FunctionBusy = false;
        }

        /// <summary>
        /// Chooses the speed-test inputs from the finished stroke and starts the SpeedTest, or on
        /// revision 2 and above may skip it. Its success leads to AutoTuningSpeedTestOK.
        /// </summary>
        void TuningSpeedTestStart(object sender, EventArgs e)
        {
            _autotuningController.FunctionBusy = true;
            if (APIS.SoftwareRevision == 1)
            {
                EndTime = DateTime.Now;
                // The stroke span minus 14 seconds, halved: a span of 20 seconds gives 3.0, one of
                // 15 seconds gives 0.5, which the next line raises to 0.6.
                ApproxTravelTime = (TimeLib.TimeFunctions.DeltaTimeSeconds(EndTime, BeginTime) - 14) / 2;
                if (ApproxTravelTime < 0.6f) { ApproxTravelTime = 0.6f; }
                // Below 50 the test starts from 30, otherwise from 70; a position of exactly 50
                // gives 70.
                if (APIS.ReadPosition() < 50)
                {
                    TuningStartPosition = 30;
                }
                else
                {
                    TuningStartPosition = 70;
                }
                if (!_autotuningController.DynamicTestOnly)
                {
                    _speedTest = new SpeedTest(APIS, TuningStartPosition, ApproxTravelTime, _autotuningController, abortEvent);
                }
                else
                {
                    // A dynamic test runs no stroke, so there is no travel time to pass.
                    _speedTest = new SpeedTest(APIS, TuningStartPosition, _autotuningController, abortEvent);
                }
                _speedTest.TestOK += AutoTuningSpeedTestOK;
                _speedTest.TestFailure += AutoTuningSpeedTestFailure;
                _speedTest.FunctionStopped += AutoTuningPositionFunctionStopped;
                _speedTest.Start();
            }
            else if (APIS.SoftwareRevision >= 2)
            {
                // Null when no SmartStrokeFunction has been created, as on a dynamic-only start
                // without an earlier stroke; then the start position is fixed at 30 and no travel
                // time is passed.
                if (_smartStroke != null)
                {
                    if (APIS.ReadPosition() < 50)
                    {
                        TuningStartPosition = 30;
                    }
                    else
                    {
                        TuningStartPosition = 70;
                    }
                    ApproxTravelTime = _smartStroke.ApproxTravelTime;
                    if (ApproxTravelTime < 0.6f) { ApproxTravelTime = 0.6f; }
                    // When the stroke speed is below 15 no speed test runs: the SpeedTest is
                    // created but not started, its five speed values all take the stroke speed,
                    // and AutoTuningSpeedTestOK is called directly. A stroke speed of 10 gives 10
                    // for each.
                    if (_smartStroke.Speed < 15)
                    {
                        _speedTest = new SpeedTest(APIS, TuningStartPosition, ApproxTravelTime, _autotuningController, abortEvent);
                        _speedTest.MinSpeed = _smartStroke.Speed;
                        _speedTest.MaxSpeed = _smartStroke.Speed;
                        _speedTest.SpeedCharge = _smartStroke.Speed;
                        _speedTest.SpeedDisCharge = _smartStroke.Speed;
                        _speedTest.AvgSpeed = _smartStroke.Speed;
                        RaiseEvent(AutoTuningSpeedTestOK);
                    }
                    else
                    {
                        _speedTest = new SpeedTest(APIS, TuningStartPosition, ApproxTravelTime, _autotuningController, abortEvent);
                        _speedTest.TestOK += AutoTuningSpeedTestOK;
                        _speedTest.TestFailure += AutoTuningSpeedTestFailure;
                        _speedTest.FunctionStopped += AutoTuningPositionFunctionStopped;
                        _speedTest.Start();
                    }

                }
                else
                {
                    TuningStartPosition = 30;
                    _speedTest = new SpeedTest(APIS, TuningStartPosition, _autotuningController, abortEvent);
                    _speedTest.TestOK += AutoTuningSpeedTestOK;
                    _speedTest.TestFailure += AutoTuningSpeedTestFailure;
                    _speedTest.FunctionStopped += AutoTuningPositionFunctionStopped;
                    _speedTest.Start();
                }
            }
        }

        /// <summary>
        /// A stopped speed test leaves any vent or fill mode, returns to analog driving and clears
        /// the busy state, the same as a failed one.
        /// </summary>
        void AutoTuningPositionFunctionStopped(object sender, EventArgs e)
        {
            APIS.VentFillChamberExit();
            APIS.AnalogDriving();
            _autotuningController.FunctionBusy = false;
        }

        void AutoTuningSpeedTestFailure(object sender, EventArgs e)
        {
            APIS.VentFillChamberExit();
            APIS.AnalogDriving();
            _autotuningController.FunctionBusy = false;
        }

        /// <summary>
        /// Shows the discharge and charge speeds, then moves on; this also runs when the speed test
        /// was skipped.
        /// </summary>
        void AutoTuningSpeedTestOK(object sender, EventArgs e)
        {
            _autotuningController.SpeedResultsUpdate(_speedTest.SpeedDisCharge, _speedTest.SpeedCharge);
            AutoTuningProcedureStart();
        }

        /// <summary>
        /// Prepares controller settings for the final tuning. Single-acting actuators go straight
        /// to the start position; double-acting actuators on a full run first go through pressure
        /// tuning, whose success continues in OnPressTuningOK.
        /// </summary>
        private void AutoTuningProcedureStart()
        {
            if (APIS.ActuatorType == Common.ApisDevice.ActuatorActingType.Single)
            {
                APIS.ResetFunction();    //v priebehu testovania je vyhodnotene, ze je vhodne urobit reset akcnika pre presnost merania a vyhodotenia, oneskorenie islo aby reset stacil zacat fungovat 20.06.2018
                Java.Lang.Thread.Sleep(4000);		
                // On a full run the start parameters are computed from the speed test's maximum
                // and minimum speeds and written; a refused write returns to analog driving and
                // ends the run.
                if(!_autotuningController.DynamicTestOnly)
                {
                    AutoTuningStartParameters = AutoTuning.TheoreticParam(_speedTest.MaxSpeed, _speedTest.MinSpeed, Common.ApisDevice.ActuatorActingType.Single, APIS.SoftwareRevision);
                    if (APIS.ControllerSettingsWrite(AutoTuningStartParameters))
                    {
                        _autotuningController.OptimalPIDParamsUpdate(AutoTuningStartParameters);
                        TuningSetStartPosition();
                    }
                    else
                    {
                        APIS.AnalogDriving();
                        _autotuningController.FunctionBusy = false;
                    }
                }
                else
                {
                    // A dynamic-only run starts from the controller settings the device already
                    // has.
                    AutoTuningStartParameters = APIS.ControllerSettingsRead();
                    TuningSetStartPosition();
                }
            }
            if (APIS.ActuatorType == Common.ApisDevice.ActuatorActingType.Double)
            {
                if (!_autotuningController.DynamicTestOnly)
                {
                    // Revision 1 writes a temporary PID built from the Low preset and the
                    // PressureTun2 start pressures, then brings the actuator to 70 for pressure
                    // tuning. From above 50 it first goes to 30, so in both cases the move to 70
                    // starts at or below 50.
                    if (APIS.SoftwareRevision == 1)
                    {
                        TempPID = new Common.ApisDevice.ControllerParameters("Low");
                        APIS.ControllerSettingsWrite(TempPID);
                        _autotuningController.OptimalPIDParamsUpdate(TempPID);
                        APIS.PressABSettingsWrite(PressureTun2.StartPIDParameters().PressA, PressureTun2.StartPIDParameters().PressB);
                        if (APIS.ReadPosition() > 50)
                        {
                            _setAckPosition = new Common.SetAckPosition(APIS, 30, 15, 2000, 60, RevIN, true, _autotuningController, abortEvent);
                            _setAckPosition.PositionAchieved += PressTunBegin1PosAchieved;
                            _setAckPosition.PositionNotAchieved += PressTunBeginPosNotAchieved;
                            _setAckPosition.FunctionStopped += PressTunBeginPosNotAchieved;
                            _setAckPosition.Start();
                        }
                        else
                        {
                            _setAckPosition = new Common.SetAckPosition(APIS, 70, 15, 2000, 60, RevIN, true, _autotuningController, abortEvent);
                            _setAckPosition.PositionAchieved += PressTunBegin2PosAchieved;
                            _setAckPosition.PositionNotAchieved += PressTunBeginPosNotAchieved;
                            _setAckPosition.FunctionStopped += PressTunBeginPosNotAchieved;
                            _setAckPosition.Start();
                        }
                    }
                    // From revision 2 the PressureTun4 start PID is written, the actuator is reset
                    // and given 4 seconds, and PressureTun4 runs from where the actuator is, using
                    // only the charge speed.
                    if (APIS.SoftwareRevision >= 2)
                    {
                        TempPID = PressureTun4.StartPIDParameters(APIS.SoftwareRevision);
                        APIS.ControllerSettingsWrite(TempPID);
                        _autotuningController.OptimalPIDParamsUpdate(TempPID);
                        APIS.ResetFunction();
                        Java.Lang.Thread.Sleep(4000);
                        // Failure and stop share OnPressTuningFailure; each pressure A/B update is
                        // shown while tuning runs.
                        _pressureTune = new PressureTun4(APIS, _speedTest.SpeedCharge, _autotuningController, abortEvent);
                        _pressureTune.TestFailure += OnPressTuningFailure;
                        _pressureTune.FunctionStopped += OnPressTuningFailure;
                        _pressureTune.TestOK += OnPressTuningOK;
                        _pressureTune.PressAB_Updated += _pressureTune_PressAB_Updated;
                        _pressureTune.Start();
                    }
                }
                else
                {
                    // A dynamic-only run on a double-acting actuator skips pressure tuning and,
                    // after the reset, starts from the settings read from the device.
                    APIS.ResetFunction();    //v priebehu testovania je vyhodnotene, ze je vhodne urobit reset akcnika pre presnost merania a vyhodotenia, oneskorenie islo aby reset stacil zacat fungovat 20.06.2018
                    Java.Lang.Thread.Sleep(4000);
                    AutoTuningStartParameters = APIS.ControllerSettingsRead();
                    TuningSetStartPosition();
                }
            }
        }

        void _pressureTune_PressAB_Updated(object sender, PressAB_UpdatedArgs e)
        {
            _autotuningController.OptimalPressParamsUpdate(e.PressA, e.PressB);
        }

        /// <summary>
        /// Moves the actuator to the tuning start position, then starts AutoTuning with
        /// AutoTuningStartParameters. On a full run the target is 30 below position 50 and 70
        /// otherwise; a dynamic-only run always starts at 30.
        /// </summary>
        private void TuningSetStartPosition()
        {
            if (!_autotuningController.DynamicTestOnly)
            {
                if (APIS.ReadPosition() < 50)
                {
                    TuningStartPosition = 30;
                }
                else
                {
                    TuningStartPosition = 70;
                }
            }
            else
            {
                TuningStartPosition = 30;
            }
            // Not reaching the position and a stop share one handler, which alerts and returns to
            // analog driving.
            _setAckPosition = new Common.SetAckPosition(APIS, TuningStartPosition, 1.5f, 1000, 50, RevIN, true, _autotuningController, abortEvent);
            _setAckPosition.PositionAchieved += TunBeginPosAchieved;
            _setAckPosition.PositionNotAchieved += TunBeginPosNotAchieved;
            _setAckPosition.FunctionStopped += TunBeginPosNotAchieved;
            _setAckPosition.Start();
        }

        void TunBeginPosNotAchieved(object sender, EventArgs e)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.Error, AppResources.SetPositionError, AppResources.Ok));
            APIS.AnalogDriving();
            _autotuningController.FunctionBusy = false;
        }

        /// <summary>
        /// AutoTuningStartParameters must already have been set by the path that called
        /// TuningSetStartPosition.
        /// </summary>
        void TunBeginPosAchieved(object sender, EventArgs e)
        {
            AutoTuningStart(AutoTuningStartParameters);
        }

        /// <summary>
        /// Temporary PID written before pressure tuning; replaced by the theoretical parameters in
        /// OnPressTuningOK.
        /// </summary>
        Common.ApisDevice.ControllerParameters TempPID;

        void OnPressTuningOK(object sender, EventArgs e)
        {
            // After pressure tuning, the double-acting theoretical parameters replace the
            // temporary PID. Positioning only follows if the write succeeds; a refused write
            // hands the drive back.
            AutoTuningStartParameters = AutoTuning.TheoreticParam(_speedTest.MaxSpeed, _speedTest.MinSpeed, Common.ApisDevice.ActuatorActingType.Double, APIS.SoftwareRevision);
            if (APIS.ControllerSettingsWrite(AutoTuningStartParameters))
            {
                _autotuningController.OptimalPIDParamsUpdate(AutoTuningStartParameters);
                TuningSetStartPosition();
            }
            else
            {
                APIS.AnalogDriving();
                _autotuningController.FunctionBusy = false;
            }
        }

        /// <summary>
        /// Used for both failure and stop of a pressure tuning.
        /// </summary>
        void OnPressTuningFailure(object sender, EventArgs e)
        {
            _autotuningController.FunctionBusy = false;
            APIS.AnalogDriving();
        }

        /// <summary>
        /// Reached once the actuator is at 70 on revision 1: the PressureTun2 start PID replaces
        /// the Low preset, and PressureTun2 runs with both charge and discharge speeds.
        /// </summary>
        void PressTunBegin2PosAchieved(object sender, EventArgs e)
        {
            TempPID = PressureTun2.StartPIDParameters();
            APIS.ControllerSettingsWrite(TempPID);
            _autotuningController.OptimalPIDParamsUpdate(TempPID);
            _pressureTune = new PressureTun2(APIS, _speedTest.SpeedCharge, _speedTest.SpeedDisCharge, _autotuningController, abortEvent);
            _pressureTune.TestFailure += OnPressTuningFailure;
            _pressureTune.FunctionStopped += OnPressTuningFailure;
            _pressureTune.TestOK += OnPressTuningOK;
            _pressureTune.PressAB_Updated += _pressureTune_PressAB_Updated;
            _pressureTune.Start();
        }

        void PressTunBeginPosNotAchieved(object sender, EventArgs e)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.Error, AppResources.SetPositionError, AppResources.Ok));
            APIS.AnalogDriving();
            _autotuningController.FunctionBusy = false;
        }

        /// <summary>
        /// First leg from above 50: after reaching 30 the actuator is sent on to 70 with the same
        /// positioning arguments.
        /// </summary>
        void PressTunBegin1PosAchieved(object sender, EventArgs e)
        {
            _setAckPosition = new Common.SetAckPosition(APIS, 70, 15, 2000, 60, RevIN, true, _autotuningController, abortEvent);
            _setAckPosition.PositionAchieved += PressTunBegin2PosAchieved;
            _setAckPosition.PositionNotAchieved += PressTunBeginPosNotAchieved;
            _setAckPosition.FunctionStopped += PressTunBeginPosNotAchieved;
            _setAckPosition.Start();
        }

        /// <summary>
        /// Does nothing when no SpeedTest exists, since its maximum and minimum speeds are passed
        /// in. Each call creates a new AutoTuning and assigns it to _autoTuning, which the result
        /// handlers read.
        /// </summary>
        private void AutoTuningStart(Common.ApisDevice.ControllerParameters Param)
        {
            if (_speedTest != null)
            {
                _autoTuning = new AutoTuning(APIS, Param, _autotuningController.DynamicCriterions, _speedTest.MaxSpeed, _speedTest.MinSpeed,
                                                 RevIN, _autotuningController, abortEvent, _autotuningController.DynamicTestOnly);
                _autoTuning.OnStepEnd += OnTuningStepEnd;
                _autoTuning.OnTuningEnd += OnTuningEnd;
                _autoTuning.OnTuningEndNoSuccess += OnTuningEndNoSuccess;
                _autoTuning.OnStopped += AutoTuningOnStopped;
                _autoTuning.Start();
            }
        }

        /// <summary>
        /// A stop during tuning returns the actuator to analog driving without showing results.
        /// </summary>
        void AutoTuningOnStopped(object sender, EventArgs e)
        {
            APIS.AnalogDriving();
            _autotuningController.FunctionBusy = false;
        }


        /// <summary>
        /// Handled like a successful end: the last step's results and PID parameters are still
        /// shown, then the drive is handed back.
        /// </summary>
        void OnTuningEndNoSuccess(object sender, EventArgs e)
        {
            if (_autoTuning != null)
            {
                _autotuningController.AutotuningResultsUpdate(_autoTuning);
                _autotuningController.OptimalPIDParamsUpdate(_autoTuning.PIDParam);
            }
            _autotuningController.FunctionBusy = false;
            APIS.AnalogDriving();
        }

        void OnTuningEnd(object sender, EventArgs e)
        {
            if (_autoTuning != null)
            {
                _autotuningController.AutotuningResultsUpdate(_autoTuning);
                _autotuningController.OptimalPIDParamsUpdate(_autoTuning.PIDParam);
            }
            _autotuningController.FunctionBusy = false;
            APIS.AnalogDriving();
        }

        /// <summary>
        /// Tuning is iterative. Each step writes its parameters and starts a new AutoTuning from
        /// them. The chain ends on the end events, on a stop, or when a write is refused.
        /// </summary>
        void OnTuningStepEnd(object sender, EventArgs e)
        {
            if (_autoTuning != null)
            {
                _autotuningController.AutotuningResultsUpdate(_autoTuning);
                // Each step's parameters are written first; only an accepted write starts the next
                // step from them.
                if (APIS.ControllerSettingsWrite(_autoTuning.PIDParam))
                {
                    _autotuningController.OptimalPIDParamsUpdate(_autoTuning.PIDParam);
                    AutoTuningStart(_autoTuning.PIDParam);
                }
                else
                {
                    _autotuningController.FunctionBusy = false;
                    APIS.AnalogDriving();
                }
            }
        }

        #endregion

        #region Page common methods
        private void PageExit()
        {
            // Running functions and the drive are released on a background thread, since that may
            // wait on a device command; the screen and runner handlers are restored here.
            new Java.Lang.Thread(AutotuningExit).Start();        //  Pridane 20.7.2020
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            // Cancels the token source created in OnAppearing.
            _tokenSource.Cancel();
        }

        /// <summary>
        /// Attached and removed along with the page's visibility; it takes no action.
        /// </summary>
        private void CommandsRunnerOnCommandExecuted(object sender,
            CommandEventArgs commandEventArgs)
        {
        }

        /// <summary>
        /// Undone by PageExit; creating the token source here gives each visit its own source to
        /// cancel.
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
            PageExit();
            base.OnDisappearing();
        }

        /// <summary>
        /// A cancellation from the commands runner is passed on to the page's token source.
        /// </summary>
        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }

        /// <summary>
        /// The single-command factory is called twice, once for the runner wrapped by the commands
        /// runner and once for _singleCommandRunner; both calls receive this page.
        /// </summary>
        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _commandsRunner = commandsRunner(singleCommandRunner(this));
            _singleCommandRunner = singleCommandRunner(this);
        }

        /// <summary>
        /// Can run first in the constructor because _autotuningController is built by its field
        /// initializer.
        /// </summary>
        private View GetView()
        {
            return _autotuningController.View(_device);
        }
        #endregion
    }
}
