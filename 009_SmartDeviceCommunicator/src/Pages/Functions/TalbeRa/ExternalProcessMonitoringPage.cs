/*
 * Keeps a HART device polled with command 3 while the page is visible, and fans each reading out
 * to a shared history list and three view controllers: text, chart and driving. OnAppearing keeps
 * the screen awake, subscribes to the runner's events and starts polling with a fresh token.
 * OnDisappearing goes through PageExit, which reverses each of those steps. The driving controller
 * lets the user switch between a manual setpoint, sent through APIS.SetFixedPosition, and
 * automatic analog driving. Both device calls run on Java threads rather than in the event
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Commands;
using Hart.Universal.Tables;
using Plugin.Toast;
using SmartDeviceCommunicator.Controls;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;
using static Java.Lang.Thread;
using static Hart.Universal.Tables.WriteProtectCodes;
using static SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.ApisDevice;
using static Xamarin.Forms.Device;
using static Xamarin.Forms.TextAlignment;
using Boolean = System.Boolean;
using String = System.String;
using Continue = System.Boolean;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class ExternalProcessMonitoringPage : ContentPage
    {
        //View
        VariablesChartController _variablesChartController;
        VariablesMatchController _variablesMatchController;
        VariablesTextController _variablesTextController;

        ICommandsRunner _commandsRunner;
        ISingleCommandRunner _singleCommandRunner;
        CancellationTokenSource _tokenSource;
        /// <summary>
        /// Holds the single long-frame transaction built around _command3, so the values read back
        /// after each run are taken from that same Command3 instance.
        /// </summary>
        readonly ICommand[] _commands;
        readonly Command3 _command3;
        readonly IScreenWake _sleepController = DependencyService.Get<IScreenWake>();

        readonly Device _device;
        readonly IModem _modem;
        ApisDevice APIS;

        ApisCommonData _apisCommonData;
        /// <summary>
        /// The list obtained from _apisCommonData at construction. New readings are appended to it,
        /// and the chart's clear button empties it.
        /// </summary>
        List<ApisCommonData.ProcessValueHistoryStruct> ProcessValueHistory;

        bool HistoryRecording = true;

        /// <summary>
        /// Carries the setpoint from OnSetSp to DigitalDriving, because the Java thread runs a
        /// parameterless method.
        /// </summary>
        float SP1;

        public ExternalProcessMonitoringPage(IModem modem, Device device, ApisCommonData apisCommonData, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _device = device;
            _modem = modem;
            _apisCommonData = apisCommonData;

            // Runs first because GetView creates the three controllers and wires their events,
            // which the handlers below use.
            Content = GetView(_apisCommonData.PressureSensor);

            ProcessValueHistory = _apisCommonData.ProcessValueHistory;

            //init commands
            _command3 = new Command3(_device);
            _commands = new ICommand[]
                    {
                                      new HartLongCommandTransaction(_modem,_command3, AppSettings.PrimaryMaster)
                    };

            // The runners must exist before ApisDevice is built, since it receives them.
            InitCommandsRunner(singleCommandRunner, commandsRunner);
            APIS = new ApisDevice(_modem, _device, _singleCommandRunner, _commandsRunner);
        }

        private void _variablesChartController_DataClearButtonClicked(object sender, EventArgs e)
        {
            ProcessValueHistory.Clear();
        }

        private async void _variablesMatchController_DriveModeTryChanged(object sender, bool ManualMode)
        {
            // Any write-protect state other than Yes allows the change; Yes reverts the
            // switch and shows an error.
            if (_apisCommonData.IsWriteProtected != Hart.Universal.Tables.WriteProtectCodes.Yes)
            {
                if (ManualMode == true)
                {

                    // Only a switch to manual asks for confirmation. Cancelling puts the switch
                    // back, and confirming enables manual setpoint entry.
                    var answer = await DisplayAlert(AppResources.Confirmation, AppResources.ConfirmModeChangeToManual, AppResources.Ok, AppResources.Cancel);
                    if (answer)
                    {
                        _variablesMatchController.ManualSP_Enabled = true; //apply change to Manual

                    }
                    else
                    {
                        _variablesMatchController.ManualModeUndoChange(); //undo change to Manual
                    }

                }
                else
                {
                    // Returning to automatic disables setpoint entry and starts analog driving on
                    // a separate thread.
                    _variablesMatchController.ManualSP_Enabled = false; //apply change to Automatic
                    Java.Lang.Thread thread = new Java.Lang.Thread(AnalogDriving);
                    thread.Start();

                }
            }
            else //WriteProtected
            {
                _variablesMatchController.ManualModeUndoChange(); //undo change to Manual
                await DisplayAlert(AppResources.Error, AppResources.DeviceIsWriteProtected, AppResources.Ok);   //DeviceIsWriteProtected             
            }
        }

        /// <summary>
        /// Setpoints arriving while manual entry is disabled are ignored.
        /// </summary>
        private void _variablesMatchController_OnSetSp(object sender, float SP)
        {
            if (_variablesMatchController.ManualSP_Enabled)
            {
                SP1 = SP;
                Java.Lang.Thread thread = new Java.Lang.Thread(DigitalDriving);
                thread.Start();
            }
        }

        void DigitalDriving()
        {
            APIS.SetFixedPosition(SP1);
        }

        void AnalogDriving()
        {
            APIS.AnalogDriving();
        }


        /// <summary>
        /// Undoes OnAppearing: screen sleep comes back, the handlers are detached so no further
        /// readings reach the controllers, and cancelling the token stops the polling.
        /// </summary>
        void PageExit()
        {
            // If digital driving is still active when the page closes, the device is put back into
            // analog driving on a background thread, since that waits on a device command.
            if (APIS.DeviceFuntionStatus.HasFlag(FuntionEnum.DigitalDriving)) new Java.Lang.Thread(AnalogDriving).Start();
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _tokenSource.Cancel();
        }

        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
            // Each reading is stamped with local time and verified = 1, which marks it as data
            // read from the device.
            ApisCommonData.ProcessValueHistoryStruct data;

            data.DateTime = DateTime.Now;
            data.PV = _command3.Pv;
            data.SP = _command3.Sv;
            data.PT = _command3.Tv;
            data.PP = _command3.Fv;
            data.verified = 1;

            if (HistoryRecording)
            {

                // If a reading with verified = 0 ends the list, trailing entries are dropped until
                // a verified = 1 entry is last. The new reading is then marked 2. For example,
                // [1,1,0,0] becomes [1,1], then [1,1,2]. If the trim leaves a single entry without
                // meeting a 1, the new reading keeps 1.
                if (ProcessValueHistory.Count > 1 && ProcessValueHistory[ProcessValueHistory.Count - 1].verified == 0) //"Official" data is followed by usermeasured but not verified data
                {
                    while (ProcessValueHistory.Count > 1) //going down and...
                    {
                        ProcessValueHistory.RemoveAt(ProcessValueHistory.Count - 1);
                        if (ProcessValueHistory[ProcessValueHistory.Count - 1].verified == 1) //after removal reaching last official data and...
                        {

                            data.verified = 2; //transforming this official data to beffer user data.
                            break;
                        }
                    }
                }

                ProcessValueHistory.Add(data);

                // Caps the history at 100000 entries by dropping the oldest one once an append
                // goes past that.
                if (ProcessValueHistory.Count > 100000)
                {
                    ProcessValueHistory.RemoveAt(0);
                }

            }

            // The chart and both controllers are updated on every reading, even when
            // HistoryRecording stops it from being stored.
            _variablesChartController.ProcessValueHistoryList = ProcessValueHistory;
            _variablesChartController.UpdateView();
            _variablesMatchController.ReadEnds(_command3.Sv, _command3.Pv);
            _variablesTextController.ReadEnds(_command3.Current, _command3.Sv, _command3.Pv, _command3.Tv, _command3.Fv);

            
        }

        protected override void OnAppearing()
        {
            _sleepController.ActivateAutoSleepBrightModeOff();
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;
            // A new source is needed on every appearance because PageExit cancels the previous
            // one, and a cancelled source cannot be reset.
            _tokenSource = new CancellationTokenSource();
            _commandsRunner.Execute(_commands, _tokenSource.Token);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            PageExit();
            base.OnDisappearing();
        }

        /// <summary>
        /// A cancel reported by the runner also cancels the page's token, ending the polling loop.
        /// </summary>
        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }

        /// <summary>
        /// Both factories are called with this page. The commands runner is built from the result
        /// of one call, and _singleCommandRunner is stored from a separate call.
        /// </summary>
        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _commandsRunner = commandsRunner(singleCommandRunner(this));
            _singleCommandRunner = singleCommandRunner(this);
        }

        /// <summary>
        /// Builds the Variables, Chart and Driving sections in that order inside a vertical
        /// ScrollView. The PressureSensor flag is passed to the text and chart controllers.
        /// </summary>
        Xamarin.Forms.View GetView(bool PressureSensor)
        {

            _variablesTextController = new VariablesTextController(PressureSensor);
            _variablesChartController = new VariablesChartController(PressureSensor);
            _variablesMatchController = new VariablesMatchController();

            _variablesChartController.DataClearButtonClicked += _variablesChartController_DataClearButtonClicked;
            _variablesMatchController.OnSetSp += _variablesMatchController_OnSetSp;
            _variablesMatchController.DriveModeTryChanged += _variablesMatchController_DriveModeTryChanged;

            var variablesView = _variablesTextController.View();
            var chartView = _variablesChartController.View();
            var drivingView = _variablesMatchController.View();

            var sectionGrid = new SectionGrid();
            sectionGrid.AddSection(AppResources.Variables, variablesView);
            sectionGrid.AddSection(AppResources.Chart, chartView);
            sectionGrid.AddSection(AppResources.Driving, drivingView);

            var scrollView = new ScrollView() { Content = sectionGrid, Orientation = ScrollOrientation.Vertical,  HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };

            return scrollView;
        }

    }
}
