/*
 * Shows a device's primary variable, with its unit, and its current in mA, read by a single
 * Command3 that is wrapped in a long command transaction and handed to a commands runner. The
 * runner is built in the constructor, with this page passed to the factory. Polling lasts only
 * while the page is visible: OnAppearing starts the run with a fresh token, and OnDisappearing
 * detaches the handlers and cancels it. Each CommandExecuted event reads the values that _command3
 * holds at that moment and writes them into the two labels.
 */
using System;
using System.Globalization;
using System.Threading;
using Hart.Universal.Extensions;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;


namespace SmartDeviceCommunicator.Pages.Functions.Variables
{
    public class ExternalVariablePage : ContentPage
    {
        private Label _pv;
        private Label _current;
        private ICommandsRunner _commandsRunner;
        private CancellationTokenSource _tokenSource;
        private readonly ICommand[] _commands;
        private readonly Command3 _command3;
        private readonly IScreenWake _sleepController;

        /// <summary>
        /// The view is built before the runner is created, so _pv and _current exist before any
        /// CommandExecuted handler can touch them. The single-element command array is created once
        /// and reused on every appearance.
        /// </summary>
        public ExternalVariablePage(
            IModem modem,
            Hart.Universal.Device device,
            Func<Page, ISingleCommandRunner> singleCommandRunner,
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _sleepController = DependencyService.Get<IScreenWake>();

            Content = GetView();

            _command3 = new Command3(device);
            _commands = new ICommand[] { new HartLongCommandTransaction(modem, _command3, AppSettings.PrimaryMaster) };

            InitCommandsRunner(singleCommandRunner, commandsRunner);
        }

        /// <summary>
        /// The event can be raised off the UI thread, so the label updates are marshalled to the
        /// main thread. Values use three decimals and the invariant culture: a Pv of 12.3456
        /// becomes "12.346 [unit description]", and a Current of 4 becomes "4.000 [mA]".
        /// </summary>
        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _pv.Text = _command3.Pv.ToString("F3", CultureInfo.InvariantCulture) + " [" + _command3.PvUnit.GetDescription() + "]";
                _current.Text = _command3.Current.ToString("F3", CultureInfo.InvariantCulture) + " [mA]";
            });
        }

        /// <summary>
        /// Handlers are attached before Execute so the first result is not missed. A new token
        /// source is needed on each appearance because OnDisappearing cancels the previous one.
        /// </summary>
        protected override void OnAppearing()
        {
            _sleepController.ActivateAutoSleepModeOff();

            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;

            _tokenSource = new CancellationTokenSource();
            _commandsRunner.Execute(_commands, _tokenSource.Token);

            base.OnAppearing();
        }        

        /// <summary>
        /// Detaching the handlers before cancelling keeps a late result from updating the labels of
        /// a page that is no longer shown.
        /// </summary>
        protected override void OnDisappearing()
        {
            _sleepController.ActivateAutoSleepModeOn();

            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;

            _tokenSource.Cancel();

            base.OnDisappearing();
        }

        /// <summary>
        /// A cancel coming from the runner also cancels this page's token, so the current run
        /// stops.
        /// </summary>
        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }

        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner, Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            _commandsRunner = commandsRunner(singleCommandRunner(this));
        }

        /// <summary>
        /// Both value labels show AppResources.Unknown until the first reading arrives.
        /// </summary>
        private View GetView()
        {
            _pv = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.Unknown,
                FontSize = 48,
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Bold
            };

            _current = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.Unknown,
                FontSize = 48,
                TextColor = Color.Green,
                FontAttributes = FontAttributes.Bold
            };

            var labelPv = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.PrimaryVariable,
                FontSize = 24
            };

            var labelCurrent = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.Current,
                FontSize = 24
            };
            
            var result = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            result.Children.Add(labelPv);
            result.Children.Add(_pv);
            result.Children.Add(labelCurrent);
            result.Children.Add(_current);

            return result;
        }
    }
}
