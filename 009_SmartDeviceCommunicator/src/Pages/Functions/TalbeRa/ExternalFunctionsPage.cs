/*
 * Hosts a page that starts and stops device functions (auto, stroke, fill, vent and reset) through
 * ApisDevice, after the user confirms each one. Four start handlers follow the same path: a red
 * text color on the pressed button marks its function as running, so a second press calls
 * FunctionExit instead of starting again. Otherwise the handler checks for a DeviceFree status,
 * starts the function and polls for its end with a StatusCheckLoop. Every loop event returns the
 * shared ApisDevice status to DeviceFree and refreshes the controller's busy flag and status text.
 * OnAppearing and OnDisappearing pair up screen-sleep control, runner event subscriptions and the
 * cancellation token.
 */
using System;
using System.Threading;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;
using Device = Hart.Universal.Device;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Runner;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    /// <summary>
    /// Page whose UI comes from FunctionsController and whose device calls go through one
    /// ApisDevice built from the injected modem, device and runners.
    /// </summary>
    public class ExternalFunctionsPage : ContentPage
    {
        /// <summary>
        /// Built in InitCommandsRunner from the injected factories; its Canceled and
        /// CommandExecuted events are attached in OnAppearing and detached in PageExit.
        /// </summary>
        private ICommandsRunner _commandsRunner;
        private ISingleCommandRunner _singleCommandRunner;
        /// <summary>
        /// Replaced with a new source in each OnAppearing, and cancelled in PageExit or when the
        /// commands runner reports a cancel.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private readonly IScreenWake _sleepController;
        private readonly Device _device;
        private readonly IModem _modem;
        /// <summary>
        /// Holds the loop of the most recently started function; FunctionExit stops whichever loop
        /// this refers to.
        /// </summary>
        ApisCommon.StatusCheckLoop _statusCheckLoop;
        /// <summary>
        /// Every handler reads DeviceFuntionStatus on this object to decide whether a function may
        /// start and which stop call FunctionExit sends.
        /// </summary>
        ApisDevice APIS;
        SmartStrokeFunction smartStroke;
        /// <summary>
        /// Created at field initialization, so GetView, which the constructor calls first, can
        /// already build the controller's view.
        /// </summary>
        FunctionsController _functionsController = new FunctionsController();
        /// <summary>
        /// Starts unsignalled and is handed to every StatusCheckLoop the page creates.
        /// </summary>
        private System.Threading.ManualResetEvent abortEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// InitCommandsRunner must run before APIS is built, because APIS takes both runners. The
        /// controller events are wired only after APIS exists, because every handler calls into it.
        /// </summary>
        public ExternalFunctionsPage(IModem modem, Device device, Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _sleepController = DependencyService.Get<IScreenWake>();
            Content = GetView();
            _device = device;
            _modem = modem;
            InitCommandsRunner(singleCommandRunner, commandsRunner);
            APIS = new ApisDevice(_modem, _device, _singleCommandRunner, _commandsRunner);

            _functionsController.OnDownClick += _functionsController_OnDownClick;
            _functionsController.OnUpClick += _functionsController_OnUpClick;
            _functionsController.OnStrokeClick += _functionsController_OnStrokeClick;
            _functionsController.OnAutoClick += _functionsController_OnAutoClick;
            _functionsController.OnResetClick += _functionsController_OnResetClick;

            (new Java.Lang.Thread(th1Run)).Start();         
        }

        /// <summary>
        /// Runs on a separate Java thread from the constructor, so the first device status query
        /// does not block the UI thread while the page is built. The busy flag is set from that
        /// query's answer.
        /// </summary>
        void th1Run()
        {
            _functionsController.FunctionBusy = !APIS.CheckIfDeviceIsFree();
        }

        /// <summary>
        /// Calls ResetFunction directly, with no confirmation, busy check or status loop.
        /// </summary>
        void _functionsController_OnResetClick(object sender, EventArgs e)
        {
            APIS.ResetFunction();
        }

        /// <summary>
        /// Starts the auto function, or stops it when the button is already red. A start needs a
        /// DeviceFree status and a confirmed alert; cancelling the alert leaves the button and
        /// status unchanged.
        /// </summary>
        async void _functionsController_OnAutoClick(object sender, EventArgs e)
        {
            if (((Button)sender).TextColor != Color.Red)
            {
                if (APIS.DeviceFuntionStatus == ApisDevice.FuntionEnum.DeviceFree)
                {

                    var result = await DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
                    if (result)
                    {
                        ((Button)sender).TextColor = Color.Red;
                        ((Button)sender).ImageSource = "Stop.png";
                        APIS.StartAutoFunction();
                       
                        // Polls APIS.CheckIfDeviceIsFree. The auto loop gets 800 as its second
                        // argument, while the stroke loop gets 150 and the fill and vent loops get
                        // 200.
                        _statusCheckLoop = new ApisCommon.StatusCheckLoop(2f, 800, APIS.CheckIfDeviceIsFree, abortEvent);
                        // The three loop outcomes lead to the same state change, so these handlers
                        // differ only by name.
                        _statusCheckLoop.OnStatusDeviceFree += AutoTuneInternalFinished;
                        _statusCheckLoop.OnMaxReplyAchieved += AutoTuneInternalMaxReplyAchieved;
                        _statusCheckLoop.OnFunctionStopped += AutoTuneInternalLoopStopped;
                        _statusCheckLoop.CheckingStart();
                        // Runs after StartAutoFunction, so the busy flag reflects whatever status
                        // that call left.
                        FunctionBusyUpdate();
                        FunctionStatusUpdate(AppResources.FunctionActive + AppResources.WaitForFunctionEndOrBreak);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.Attention, AppResources.DeviceIsBusy, AppResources.Ok);
                }
            }
            //Function already active
            else
                FunctionExit();
        }

        /// <summary>
        /// Sets the text the controller shows; callers pass FunctionActive joined with a hint, or
        /// FunctionEnd.
        /// </summary>
        void FunctionStatusUpdate(String status)
        {
            if (_functionsController != null)
                _functionsController.FunctionStatus = status;
        }

        /// <summary>
        /// Sets DeviceFree first, then refreshes the busy flag, then shows FunctionEnd. The order
        /// matters because FunctionBusyUpdate reads the status just set.
        /// </summary>
        void AutoTuneInternalLoopStopped(object sender, EventArgs e)
        {
            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
        }

        void AutoTuneInternalMaxReplyAchieved(object sender, EventArgs e)
        {
            ///Device is no longer busy and status is Free

            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
            return;
        }

        void AutoTuneInternalFinished(object sender, EventArgs e)
        {
            ///Device is no longer busy and status is Free
            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
            return;
        }

        /// <summary>
        /// Same flow as the auto handler, but it calls StartStrokeFunction and polls with 150.
        /// </summary>
        async void _functionsController_OnStrokeClick(object sender, EventArgs e)
        {
            if (((Button)sender).TextColor != Color.Red)
            {
                if (APIS.DeviceFuntionStatus == ApisDevice.FuntionEnum.DeviceFree)
                {
                    var result = await DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
                    if (result)
                    {
                        ((Button)sender).TextColor = Color.Red;
                        ((Button)sender).ImageSource = "Stop.png";

                        APIS.StartStrokeFunction();            

                        _statusCheckLoop = new ApisCommon.StatusCheckLoop(2f, 150, APIS.CheckIfDeviceIsFree, abortEvent);
                        _statusCheckLoop.OnStatusDeviceFree += StrokeFunctionFinished;
                        _statusCheckLoop.OnMaxReplyAchieved += StrokeFunctionMaxReplyAchieved;
                        _statusCheckLoop.OnFunctionStopped += StrokeFunctionLoopStopped;
                        _statusCheckLoop.CheckingStart();
                        FunctionBusyUpdate();                       
                        FunctionStatusUpdate(AppResources.FunctionActive + AppResources.WaitForFunctionEndOrBreak);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.Attention, AppResources.DeviceIsBusy, AppResources.Ok);
                }
            }
            //Function already active
            else
                FunctionExit();
        }

        void StrokeFunctionLoopStopped(object sender, EventArgs e)
        {
            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
        }

        void StrokeFunctionMaxReplyAchieved(object sender, EventArgs e)
        {
            ///Device is no longer busy and status is Free

            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
            return;
        }

        void StrokeFunctionFinished(object sender, EventArgs e)
        {
            ///Device is no longer busy and status is Free

            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
            return;
        }

        /// <summary>
        /// Calls FillChamber and shares the VentFill completion handlers with the down button. Its
        /// status hint tells the user to press again to break, rather than to wait.
        /// </summary>
        async void _functionsController_OnUpClick(object sender, EventArgs e)
        {
            if (((Button)sender).TextColor != Color.Red)
            {
                if (APIS.DeviceFuntionStatus == ApisDevice.FuntionEnum.DeviceFree)
                {
                    var result = await DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
                    if (result)
                    {
                        ((Button)sender).TextColor = Color.Red;
                        ((Button)sender).ImageSource = "Stop.png";

                        APIS.FillChamber();

                        _statusCheckLoop = new ApisCommon.StatusCheckLoop(2f, 200, APIS.CheckIfDeviceIsFree, abortEvent);
                        _statusCheckLoop.OnStatusDeviceFree += VentFillFunctionFinished;
                        _statusCheckLoop.OnMaxReplyAchieved += VentFillFunctionMaxReplyAchieved;
                        _statusCheckLoop.OnFunctionStopped += VentFillFunctionLoopStopped;
                        _statusCheckLoop.CheckingStart();
                        FunctionBusyUpdate();
                        FunctionStatusUpdate(AppResources.FunctionActive + AppResources.PressAgainToFunctionBreak);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.Attention, AppResources.DeviceIsBusy, AppResources.Ok);
                }
            }
            //Function already active
            else
                FunctionExit();
        }

        /// <summary>
        /// Mirror of the up handler using VentChamber. Both end through the same VentFill handlers
        /// and, when stopped, through the same VentFillChamberExit call in FunctionExit.
        /// </summary>
        async void _functionsController_OnDownClick(object sender, EventArgs e)
        {
            if (((Button)sender).TextColor != Color.Red)
            {
                if (APIS.DeviceFuntionStatus == ApisDevice.FuntionEnum.DeviceFree)
                {
                    var result = await DisplayAlert(AppResources.Attention, AppResources.ActuatorWillMove, AppResources.Ok, AppResources.Cancel);
                    if (result)
                    {
                        ((Button)sender).TextColor = Color.Red;
                        ((Button)sender).ImageSource = "Stop.png";
                        APIS.VentChamber();

                        _statusCheckLoop = new ApisCommon.StatusCheckLoop(2f, 200, APIS.CheckIfDeviceIsFree, abortEvent);
                        _statusCheckLoop.OnStatusDeviceFree += VentFillFunctionFinished;
                        _statusCheckLoop.OnMaxReplyAchieved += VentFillFunctionMaxReplyAchieved;
                        _statusCheckLoop.OnFunctionStopped += VentFillFunctionLoopStopped;
                        _statusCheckLoop.CheckingStart();
                        FunctionBusyUpdate();
                        FunctionStatusUpdate(AppResources.FunctionActive + AppResources.PressAgainToFunctionBreak);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.Attention, AppResources.DeviceIsBusy, AppResources.Ok);
                }
            }
            //Function already active
            else
                FunctionExit();
        }

        void VentFillFunctionLoopStopped(object sender, EventArgs e)
        {
            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
        }

        void VentFillFunctionMaxReplyAchieved(object sender, EventArgs e)
        {
           
            ///Device is no longer busy and status is Free
            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
            return;
        }

        void VentFillFunctionFinished(object sender, EventArgs e)
        {
           ///Device is no longer busy and status is Free

            APIS.DeviceFuntionStatus = ApisDevice.FuntionEnum.DeviceFree;
            FunctionBusyUpdate();
            FunctionStatusUpdate(AppResources.FunctionEnd);
            return;

        }

        /// <summary>
        /// Any status other than DeviceFree counts as busy, including combined flag values.
        /// </summary>
        public void FunctionBusyUpdate()
        {
            if (APIS.DeviceFuntionStatus != ApisDevice.FuntionEnum.DeviceFree)
                _functionsController.FunctionBusy = true;
            else
                _functionsController.FunctionBusy = false;
        }

        /// <summary>
        /// Stops the current loop first, then sends one exit command per flag set in the status:
        /// Down or Up lead to VentFillChamberExit, and Stroke or Auto lead to StopAutoFunction. If
        /// both flags of a pair are set, the same exit call is sent twice. It does not set
        /// DeviceFree itself; in this file only the loop event handlers do that.
        /// </summary>
        private void FunctionExit()
        {
            if (_statusCheckLoop != null)
                _statusCheckLoop.CheckingStop();
            //Do it only if function was active
            if ((APIS.DeviceFuntionStatus).HasFlag(ApisDevice.FuntionEnum.Down))
                APIS.VentFillChamberExit();

            if ((APIS.DeviceFuntionStatus).HasFlag(ApisDevice.FuntionEnum.Up))
                APIS.VentFillChamberExit();

            if ((APIS.DeviceFuntionStatus).HasFlag(ApisDevice.FuntionEnum.Stroke))
                APIS.StopAutoFunction();

            if ((APIS.DeviceFuntionStatus).HasFlag(ApisDevice.FuntionEnum.Auto))
                APIS.StopAutoFunction();
        }

        private void PageExit()
        {
            // Runs on the calling thread from OnDisappearing. The active function is stopped on a
            // background thread, then screen sleep is restored, then the runner events are removed,
            // and last the token is cancelled.
            (new Java.Lang.Thread(FunctionExit)).Start();
            // Restores the auto-sleep mode that OnAppearing switched off.
            _sleepController.ActivateAutoSleepBrightModeOn();
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            // Cancels the source created by the matching OnAppearing; the next OnAppearing makes a
            // fresh one.
            _tokenSource.Cancel();        
        }

        /// <summary>
        /// Has no body; it is attached and detached together with the cancel handler.
        /// </summary>
        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
        }

        /// <summary>
        /// Turns auto sleep off while the page is shown, adds the runner handlers and creates a new
        /// token source. PageExit undoes each of these, so it depends on this method having run
        /// first.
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
            // Starts stopping the active function and undoes OnAppearing's setup before the base
            // call.
            PageExit();

            base.OnDisappearing();
        }

        /// <summary>
        /// Cancels the current page token when the commands runner reports a cancel.
        /// </summary>
        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }

        /// <summary>
        /// Calls the single-runner factory twice with this page: once for the runner the commands
        /// runner wraps, and once for the stored field. Whether both calls return the same object
        /// depends on the factory.
        /// </summary>
        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _commandsRunner = commandsRunner.Invoke(singleCommandRunner.Invoke(this));
            _singleCommandRunner = singleCommandRunner.Invoke(this);
        }

        /// <summary>
        /// Builds a settings-style TableView with one Functions section whose only cell holds the
        /// controller's view. It wraps the table in a vertical StackLayout that fills the page.
        /// Uneven rows let that cell take the height of the view inside it.
        /// </summary>
        private View GetView()
        {
            var table = new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true
            };
            View _view = _functionsController.View();

            table.Root = new TableRoot
            {
                new TableSection(AppResources.Functions)
                {
                    new ViewCell
                    {
                        View = _view
                    }
                }
            };

            var stackv = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = { table }
            };

            return stackv;

        }

        
    }
}
