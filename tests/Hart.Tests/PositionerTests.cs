/*
 * Runs the valve positioner's commands end to end against a Modem wired to every device on a
 * StandInLoop, mostly through an ApisDevice and sometimes through raw commands sent with Run. Both
 * paths use the same modem and device, so what one writes the other reads back within a test.
 * xUnit creates a new class instance for each test, so the constructor gives each test a new loop.
 * Later tests drive StatusCheckLoop, TuningFuzzyLogic and several page controllers directly. They
 * reach named controls through the Field helper and a private handler through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Hart.CommandTransaction;
using Hart.TalbeRa.Commands;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Mocks;
using SmartDeviceCommunicator;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.ApisCommon;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Runner;
using StandIn.HartLoop;
using Xamarin.Forms;
using Xunit;
using static Hart.Tests.AppStart;

using Device = Hart.Universal.Device;

namespace Hart.Tests
{
    /// <summary>
    /// The valve positioner part: part 008's commands and 009's ApisDevice against the stand-in
    /// positioner on the stand-in loop, the status loop, the fuzzy tuner and the mended slips.
    /// </summary>
    [Collection("ConsoleScreen")]
    public class PositionerTests
    {
        /// <summary>
        /// Runs each command at once; an error status is ignored, so CommandExecuted marks success.
        /// </summary>
        private class Runner : SingleCommandRunner
        {
            /// <summary>
            /// Ignoring an error lets a command with an error status still count as executed, so
            /// the tests judge the outcome by ApisDevice's return value or by Run's status.
            /// </summary>
            protected override Decision OnError(ICommand command) => Decision.Ignore;
            /// <summary>
            /// Warnings and exceptions get the same Ignore decision, so a failing call shows up
            /// only in what the caller returns, as the absent-device tests rely on.
            /// </summary>
            protected override Decision OnWarning(ICommand command) => Decision.Ignore;
            protected override Decision OnException(Exception exception, ICommand command) => Decision.Ignore;
        }

        /// <summary>
        /// Apis and Run both use these two fields, so ApisDevice calls and raw transactions talk to
        /// the same positioner.
        /// </summary>
        private readonly IModem _modem;
        private readonly Device _device;

        public PositionerTests()
        {
            // ApisDevice reads AppSettings.PrimaryMaster from the application's properties.
            StartAccepted();

            var loop = StandInLoop.Create();
            // The modem gets every device on the loop. _device is the first one whose DeviceType
            // is 31, and First throws if the loop has none.
            _modem = new Modem(loop.Devices.ToArray());
            _device = loop.Devices.First(d => d.Device.DeviceType == 31).Device;
        }

        private ApisDevice Apis(Device device = null)
        {
            // The same Runner serves as the single-command runner and inside the CommandsRunner,
            // so both follow the Ignore decisions. A null device falls back to _device.
            var runner = new Runner();
            return new ApisDevice(_modem, device ?? _device, runner, new CommandsRunner(runner));
        }

        private ICommandStatus Run(Hart.Universal.HartCommand command)
        {
            // Execute runs before Status is read. Callers read data from the command object itself
            // after Run returns.
            var transaction = new HartLongCommandTransaction(_modem, command);
            transaction.Execute();
            return transaction.Status;
        }

        [Fact]
        public void PidParametersWrittenAreReadBack()
        {
            var apis = Apis();
            // Kd and Ka are set after the constructor's four values, and the read must return all
            // six.
            Assert.True(apis.ControllerSettingsWrite(new ApisDevice.ControllerParameters(3.5f, 12f, 0.2f, 0.4f) { Kd = 0.1f, Ka = 0.9f }));

            var read = apis.ControllerSettingsRead();

            Assert.Equal(3.5f, read.Kp);
            Assert.Equal(12f, read.Ti);
            Assert.Equal(0.2f, read.Td);
            // Tf alone is compared to five decimal places, so the test accepts a small difference
            // in it after the write and read.
            Assert.Equal(0.4f, read.Tf, 5);
            Assert.Equal(0.1f, read.Kd);
            Assert.Equal(0.9f, read.Ka);
        }

        [Fact]
        public void TravelLimitsAndReversalWrittenAreReadBack()
        {
            var apis = Apis();
            Assert.True(apis.TravelLimitsWrite(new ApisDevice.TravelLimits { PvLo = 12.5f, PvHi = 87.5f }));
            // ApisCommand143 is sent raw with true and false, and ReverseParametersRead must
            // report the same pair as RevIN and RevOUT.
            Assert.False(Run(new ApisCommand143(_device, true, false)).IsError);

            var limits = apis.TravelLimitsRead();
            var reverse = apis.ReverseParametersRead();

            Assert.Equal(12.5f, limits.PvLo);
            Assert.Equal(87.5f, limits.PvHi);
            Assert.True(reverse.RevIN);
            Assert.False(reverse.RevOUT);
        }

        [Fact]
        public void DigitalSetPointMovesThePositionAndAnalogDrivingGivesItBack()
        {
            var apis = Apis();

            Assert.True(apis.SetFixedPosition(80f));
            // SetFixedPosition only starts the move, so the position is polled until it is within
            // 1 of 80.
            Assert.True(WaitFor(() => Math.Abs(apis.ReadPosition() - 80f) < 1f, 10));
            // SP must equal the digital set point exactly, although the position only has to
            // settle within 1.
            Assert.Equal(80f, apis.ReadProcessVariables().SP);

            Assert.True(apis.AnalogDriving());
            var command3 = new Command3(_device);
            // Run fills Current and Sv. For example, 12 mA maps to (12 − 4) / 16 × 100 = 50 %, and
            // Sv must match that to one decimal.
            Run(command3);
            // Back on the loop current: 4..20 mA is 0..100 %.
            Assert.Equal((command3.Current - 4) / 16 * 100, command3.Sv, 1);
            // The DigitalDriving flag must be cleared once AnalogDriving has succeeded.
            Assert.False(apis.DeviceFuntionStatus.HasFlag(ApisDevice.FuntionEnum.DigitalDriving));
        }

        [Fact]
        public void RecorderStartedBy181IsReadBy193()
        {
            var apis = Apis();
            apis.SetFixedPosition(30f);
            Assert.True(apis.MonitoringStart(20, 50, false));
            // The sampling time must read 0.05 straight after the start. The sleep lets records
            // build up before they are read.
            Assert.Equal(0.05f, apis.DataRecordSamplingTime);
            Thread.Sleep(1200);

            // The two reads, with arguments 0 and 10, are joined in order. all[19] is used as the
            // last sample, so together they must yield at least 20 records.
            var records = new[] { new ApisCommand193(_device, 0), new ApisCommand193(_device, 10) };
            foreach (var command in records)
                Assert.False(Run(command).IsError);

            var all = records.SelectMany(r => r.DataRecord).ToArray();
            Assert.All(all, r => Assert.Equal(30f, r.SP));
            // The position starts on the analog set point (40..60 %) and falls towards 30 %.
            Assert.True(all[19].PV < all[0].PV);
            // The 29..61 range covers the 40..60 % starting point and the 30 % target, with 1 to
            // spare on each side.
            Assert.All(all, r => Assert.InRange(r.PV, 29f, 61f));
        }

        [Fact]
        public void WorkHistoryIsReadAndPvHistogramClears()
        {
            var apis = Apis();
            var history = new ApisDevice.DiagnosticHistory(apis);
            var done = new ManualResetEvent(false);
            // The handler is attached before HistogramsRead, so a quick completion still sets the
            // event.
            history.OnHistogramFullReady += (s, e) => done.Set();

            history.HistogramsRead();
            Assert.True(done.WaitOne(5000));
            var total = history.TotalWorkTime;
            // The PV histogram must hold some work time before the clear, or the later drop
            // towards zero would prove nothing.
            Assert.True(history.PV_HistWorkTime > 0);
            // Both histograms count the same hours of work.
            Assert.InRange(history.PV_HistWorkTime, total - 1, total + 1);

            Assert.True(apis.PvHistogramDataClear());
            // The event is reset before the second read, so the signal from the first read cannot
            // satisfy the wait.
            done.Reset();
            history.HistogramsRead();
            Assert.True(done.WaitOne(5000));
            Assert.True(history.PV_HistWorkTime < 0.01f);
            // TotalWorkTime must not go back, which shows that the clear affected only the PV
            // histogram.
            Assert.True(history.TotalWorkTime >= total);
        }

        [Fact]
        public void EventLogShowsTheNewestFunctionFirstAndClears()
        {
            var apis = Apis();
            Assert.True(apis.VentChamber());
            Assert.True(apis.FillChamber());
            // Of the three function calls, the log must begin with ActuatorUp and then
            // ActuatorDown, with the newest entry from the HART source numbered "1".
            Assert.True(apis.VentFillChamberExit());

            Assert.True(apis.ReadApisEventHistory());
            var list = apis.GetApisEventList();
            Assert.Equal(AppResources.ActuatorUp, list[0].EventName);
            Assert.Equal(AppResources.ActuatorDown, list[1].EventName);
            Assert.Equal(AppResources.hart, list[0].EventSource);
            Assert.Equal("1", list[0].No);

            Assert.True(apis.ClearApisEventHistory());
            Assert.True(apis.ReadApisEventHistory());
            // After the clear, a fresh read succeeds and returns an empty list, not the old
            // entries.
            Assert.Empty(apis.GetApisEventList());
        }

        [Fact]
        public void OnlineDiagnosticsShowTheDigitalSetPointAndClearTheErrorRate()
        {
            var apis = Apis();
            // The return value is not checked here. The diagnostic read must still report that the
            // user set the set point.
            apis.SetFixedPosition(40f);

            var before = apis.OnlineDiagnosticRead();
            Assert.True(before.SP_SetByUser);
            Assert.True(apis.DiagHartErrorRateClear());
            // The frame counter must fall after the error-rate clear, so the first read has to
            // show a count above what the second one reads.
            Assert.True(apis.OnlineDiagnosticRead().HartFrameCounter < before.HartFrameCounter);
        }

        [Fact]
        public void ManualDiagnosticRunsWhileBusyAndEndsWithItsResult()
        {
            var apis = Apis();
            Assert.True(apis.CheckIfDeviceIsFree());
            Assert.True(apis.ManualDiagnosticsStart());
            // Straight after ManualDiagnosticsStart the device must report busy, which gives the
            // polling loop something to wait for.
            Assert.False(apis.CheckIfDeviceIsFree());

            var free = new ManualResetEvent(false);
            // This loop's own abort event is never set, so it ends only by reporting free or by
            // running out of polls. The wait allows up to 30000 ms.
            var loop = new StatusCheckLoop(0.5f, 100, apis.CheckIfDeviceIsFree, new ManualResetEvent(false));
            loop.OnStatusDeviceFree += (s, e) => free.Set();
            loop.CheckingStart();

            Assert.True(free.WaitOne(30000));
            // Once the device is free again, the stored result must be ManualDiagResult_OK.
            Assert.Equal(ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_OK, apis.ManualDiagnosticsRead());
        }

        [Fact]
        public void StatusLoopReportsFreeOnTheFirstFreeAnswer()
        {
            int polls = 0;
            var outcome = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // The predicate first returns true on its third call, so the loop must stop polling
            // there.
            var loop = new StatusCheckLoop(0.1f, 10, () => ++polls == 3, new ManualResetEvent(false));
            loop.OnStatusDeviceFree += (s, e) => outcome.Enqueue("free");
            loop.OnMaxReplyAchieved += (s, e) => outcome.Enqueue("max");
            loop.OnFunctionStopped += (s, e) => outcome.Enqueue("stopped");

            loop.CheckingStart();

            Assert.True(WaitFor(() => outcome.Count > 0, 5));
            // The extra 300 ms catches any late "max" or "stopped" event that would break the
            // single "free" outcome.
            Thread.Sleep(300);
            Assert.Equal(new[] { "free" }, outcome.ToArray());
            Assert.Equal(3, polls);
        }

        [Fact]
        public void StatusLoopGivesUpAfterMaxPolls()
        {
            int polls = 0;
            var outcome = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // Every poll answers busy, so after exactly 4 polls only OnMaxReplyAchieved may fire,
            // never "free" or "stopped".
            var loop = new StatusCheckLoop(0.1f, 4, () => { polls++; return false; }, new ManualResetEvent(false));
            loop.OnStatusDeviceFree += (s, e) => outcome.Enqueue("free");
            loop.OnMaxReplyAchieved += (s, e) => outcome.Enqueue("max");
            loop.OnFunctionStopped += (s, e) => outcome.Enqueue("stopped");

            loop.CheckingStart();

            Assert.True(WaitFor(() => outcome.Count > 0, 5));
            Thread.Sleep(300);
            Assert.Equal(new[] { "max" }, outcome.ToArray());
            Assert.Equal(4, polls);
        }

        [Fact]
        public void StatusLoopStopsOnStopAndOnTheCallersAbort()
        {
            var abort = new ManualResetEvent(false);
            var stopped = new System.Collections.Concurrent.ConcurrentQueue<StatusCheckLoop>();
            var byStop = new StatusCheckLoop(0.1f, 1000, () => false, new ManualResetEvent(false));
            // Both loops could poll 1000 times, so neither can end by itself during the test.
            // byStop ends through CheckingStop and byAbort through the event passed in.
            var byAbort = new StatusCheckLoop(0.1f, 1000, () => false, abort);
            byStop.OnFunctionStopped += (s, e) => stopped.Enqueue(byStop);
            byAbort.OnFunctionStopped += (s, e) => stopped.Enqueue(byAbort);
            byStop.CheckingStart();
            byAbort.CheckingStart();
            Thread.Sleep(300);
            // Nothing may report stopped before either loop is told to stop.
            Assert.Empty(stopped);

            byStop.CheckingStop();
            abort.Set();

            // Both stop paths must raise OnFunctionStopped.
            Assert.True(WaitFor(() => stopped.Count == 2, 5));
        }

        [Fact]
        public void FuzzyTunerStopsWhenErrorAndOvershootAreSmall()
        {
            var fuzzy = new TuningFuzzyLogic();
            bool overshoot = false, nonstable = false;

            // A stable loop with error 0.1 and overshoot 0 ends tuning. The call returns true and
            // both multipliers stay at 1.
            Assert.True(fuzzy.TuningStepCalculate(AutoTuning.Stability.Stable, 50, 0.1, 0, 0.5, 0, ref overshoot, ref nonstable));
            Assert.Equal(1, fuzzy.KpMul);
            Assert.Equal(1, fuzzy.TiMul);
        }

        [Fact]
        public void FuzzyTunerRaisesGainAndShortensTiOnLargeError()
        {
            var fuzzy = new TuningFuzzyLogic();
            bool overshoot = false, nonstable = false;

            // Speed 50 puts the error threshold halfway between 1.2 and 1.8: an error of 3 or
            // more is fully "high", an overshoot of 0 fully "low".
            Assert.False(fuzzy.TuningStepCalculate(AutoTuning.Stability.Stable, 50, 3.0, 0, 0, 0, ref overshoot, ref nonstable));
            // Unlike the small-error case, the call returns false so tuning goes on, and the
            // multipliers move away from 1.
            Assert.Equal(1.5, fuzzy.KpMul, 5);
            Assert.Equal(0.6, fuzzy.TiMul, 5);

            // An error of 1.5 is fully "mid": Kp 1.2.
            fuzzy.TuningStepCalculate(AutoTuning.Stability.Stable, 50, 1.5, 0, 0, 0, ref overshoot, ref nonstable);
            Assert.Equal(1.2, fuzzy.KpMul, 5);
            // Halfway between mid and high the rules are weighted equally: (1.2 + 1.5) / 2.
            fuzzy.TuningStepCalculate(AutoTuning.Stability.Stable, 50, 2.25, 0, 0, 0, ref overshoot, ref nonstable);
            Assert.Equal(1.35, fuzzy.KpMul, 5);
        }

        [Fact]
        public void FuzzyTunerLowersGainWhenUnstable()
        {
            var fuzzy = new TuningFuzzyLogic();
            bool overshoot = false, nonstable = false;

            // Unstable overrides the small error that ended tuning in the stable case. The gain
            // falls to 0.7, Ti stays, and the nonstable flag is set through its ref argument.
            Assert.False(fuzzy.TuningStepCalculate(AutoTuning.Stability.Unstable, 50, 0.1, 0, 0.5, 0, ref overshoot, ref nonstable));
            Assert.Equal(0.7, fuzzy.KpMul, 5);
            Assert.Equal(1.0, fuzzy.TiMul, 5);
            Assert.True(nonstable);
        }

        [Fact]
        public void DeviceIsNotFreeWhenTheStatusReadFails()
        {
            // A positioner that is not on the loop: nothing answers.
            var absent = new Device(188, 31, 999999);
            // The absent device keeps type 31, so it goes through the same ApisDevice code. A
            // status read that nobody answers must count as busy.
            var apis = Apis(absent);

            Assert.False(apis.CheckIfDeviceIsFree());
        }

        [Fact]
        public void ManualDiagnosticIsNotSuccessfulWhenTheResultReadFails()
        {
            var absent = new Device(188, 31, 999999);
            var apis = Apis(absent);

            var result = apis.ManualDiagnosticsRead();

            Assert.NotEqual(ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_OK, result);
            // ApisDiagInfo must turn this failed result into DiagnosticStatusEnum.Error, not into
            // a success.
            Assert.Equal(DiagnosticStatusEnum.Error, new ApisDiagInfo(result).GetApisForcedDiagInfo().result);
        }

        [Fact]
        public void LeavingTheStepResponsePageStopsTheTestAndGivesTheValveBack()
        {
            // The head's screen wake, as its [assembly: Dependency] registers it.
            DependencyService.Register<SmartDeviceCommunicator.Domain.IScreenWake, SmartDeviceCommunicator.Droid.Services.ScreenWakeService>();
            // TravelLimits fills in after the page is built, so the test waits for it before
            // calling SendAppearing.
            var page = new ExternalDynamicTestDiagPage(_modem, _device, p => new Runner(), r => new CommandsRunner(r));
            Assert.True(WaitFor(() => page.TravelLimits != null, 5));
            page.SendAppearing();

            // Start does nothing while the step is out of its range (1 to 100); a valid step starts.
            var controller = Field<DynamicTestController>(page, "_dynamicTestController");
            var starts = 0;
            controller.OnStartClick += (s, e) => starts++;
            Field<Entry>(controller, "StepValue").Text = "0";
            Field<Button>(controller, "StartBtn").SendClicked();
            // The step value 0 must not raise OnStartClick. The value 25 must raise it exactly
            // once.
            Assert.Equal(0, starts);
            Field<Entry>(controller, "StepValue").Text = "25";
            Field<Button>(controller, "StartBtn").SendClicked();
            Assert.Equal(1, starts);

            // The valve has reached the begin value: the test steps with command 180 from here.
            typeof(ExternalDynamicTestDiagPage).GetMethod("DynamicTestPositionAchieved", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(page, new object[] { page, EventArgs.Empty });
            // The private DynamicTestPositionAchieved handler is invoked through reflection with
            // the page as sender. From then on, Sv must move more than 1 % away from the value the
            // loop current gives.
            var command3 = new Command3(_device);
            Assert.True(WaitFor(() => { Run(command3); return Math.Abs(command3.Sv - (command3.Current - 4) / 16 * 100) > 1; }, 5));

            // SendDisappearing must stop the test and hand the valve back to the loop current.
            page.SendDisappearing();

            // Back on the loop current, and no further step takes the set point away again.
            Assert.True(WaitFor(() => { Run(command3); return Math.Abs(command3.Sv - (command3.Current - 4) / 16 * 100) < 0.1; }, 5));
            // The 3 s wait gives any pending step time to fire. Sv must still follow the loop
            // current after it.
            Thread.Sleep(3000);
            Run(command3);
            Assert.Equal((command3.Current - 4) / 16 * 100, command3.Sv, 1);
        }

        [Fact]
        public void StaticCharacteristicsStartNeedsAStepInItsRange()
        {
            var controller = new StaticTestController();
            var starts = 0;
            controller.OnStartClick += (s, e) => starts++;

            // An empty step value must block the start just as 0 does on the step-response page.
            Field<Entry>(controller, "StepValue").Text = "";
            Field<Button>(controller, "StartBtn").SendClicked();
            Assert.Equal(0, starts);
            Field<Entry>(controller, "StepValue").Text = "25";
            Field<Button>(controller, "StartBtn").SendClicked();
            Assert.Equal(1, starts);
        }

        [Fact]
        public void WriteProtectOnBlocksTheFunctions()
        {
            var common = new ApisCommonData();
            int opened = 0;
            // Open counts how often the functions page gets built, which is the test's only sign
            // that the button went through.
            ExternalFunctionsPage Open(IModem m, Device d) { opened++; return new ExternalFunctionsPage(m, d, p => new Runner(), r => new CommandsRunner(r)); }
            var page = new ApisFunctionsPage(_modem, _device, common, new NavigationPage(new ContentPage()).Navigation,
                null, Open, null, null, null, null, null, null, null);
            // GetView builds the controls, so the button field is read only after it.
            page.GetView();
            var builtInFunctions = Field<Button>(page, "_builtInFunctionsButton");

            common.IsWriteProtected = Hart.Universal.Tables.WriteProtectCodes.Yes;
            builtInFunctions.SendClicked();
            // While the device is write-protected, a click must not build the page.
            Assert.Equal(0, opened);

            common.IsWriteProtected = Hart.Universal.Tables.WriteProtectCodes.No;
            builtInFunctions.SendClicked();
            Assert.Equal(1, opened);
        }

        [Fact]
        public void AdvancedParametersOutOfRangeAreNotValid()
        {
            var controller = new AdvancedParametersController();
            // All six entries get 10.0 and must be valid together. Changing only _PvHi to 150 must
            // then make the set invalid.
            foreach (var name in new[] { "_PressA", "_PressB", "_PvLo", "_PvHi", "_LimitSwitchLo", "_LimitSwitchHi" })
                Field<Entry>(controller, name).Text = "10.0";
            Assert.True(controller.IsValid());

            Field<Entry>(controller, "_PvHi").Text = "150";

            Assert.False(controller.IsValid());
        }
    }
}
