/*
 * Shows a modal progress page that runs a command batch once and labels it with the description of
 * each command about to run. It pops itself when the runner reports the end. Runner events are
 * attached on appearing and detached on disappearing, while the token source is created only on
 * the first appearance. PageResult ends true only when the batch ends with its token never
 * cancelled; the Cancel button, the back button and the runner's Canceled event all cancel it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.CommandsRunning
{
    public class CommandsRunningPage : ContentPage, IPageWithResult<bool>
    {
        private readonly IEnumerable<ICommand> _commands;
        private ICommandsRunner _commandsRunner;

        private CancellationTokenSource _tokenSource;
        private Label _label;

        public CommandsRunningPage(Func<Page, ISingleCommandRunner> singleCommandRunner,  
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner, IEnumerable<ICommand> commands)
        {
            _commands = commands;
            InitView();
            // The single-command runner gets this page as its host, and the batch runner is built
            // around it.
            InitCommandsRunner(singleCommandRunner, commandsRunner);
        }


        protected override void OnAppearing()
        {
            _commandsRunner.PreExecute += CommandsRunnerOnPreExecute;
            _commandsRunner.End += CommandsRunnerOnEnd;
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            // The batch runs once: appearing again after a modal on top (the reconnect page)
            // continues the running batch instead of starting it over.
            if (_tokenSource == null)
            {
                _tokenSource = new CancellationTokenSource();
                _commandsRunner.Execute(_commands, _tokenSource.Token);
            }
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Closing the page stops the batch; a modal on top only hides it.
            _tokenSource?.Cancel();
            return base.OnBackButtonPressed();
        }

        protected override void OnDisappearing()
        {
            // Events raised while another page covers this one reach no handler here, because they
            // stay detached until the page appears again.
            _commandsRunner.PreExecute -= CommandsRunnerOnPreExecute;
            _commandsRunner.End -= CommandsRunnerOnEnd;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;
            base.OnDisappearing();
        }

        private void InitView()
        {
             _label = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(10, 10, 10, 10)
            };

            var cancelButton = new Button
            {
                Text = AppResources.Cancel,
                HorizontalOptions = LayoutOptions.Center
            };
            cancelButton.Clicked += OnDismissButtonClicked;

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { _label, new ActivityIndicator { IsRunning = true }, cancelButton}
            };
            Content = layout;
        }

        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner,
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {

            _commandsRunner = commandsRunner(singleCommandRunner(this));
        }

        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            // Setting the result and cancelling the token makes a following End event compute
            // false as well.
            PageResult = false;
            _tokenSource.Cancel();

        }

        private void CommandsRunnerOnEnd(object sender, ExecuteEventArgs executeEventArgs)
        {
            // A cancelled run (Cancel button or Cancel in an error dialog) is not reported done.
            PageResult = !_tokenSource.IsCancellationRequested;
            // The pop is queued to the UI thread, whatever thread raised End.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopModalAsync();
            });
        }

        private void CommandsRunnerOnPreExecute(object sender, ExecuteEventArgs executeEventArgs)
        {
            // The label is updated on the UI thread just before each command runs.
            Device.BeginInvokeOnMainThread(() =>
            {
                _label.Text = executeEventArgs.CurrentCommand.Description;
            });
        }

        private void OnDismissButtonClicked(object sender, EventArgs args)
        {
            // A later End event sees the cancelled token and keeps the result false.
            PageResult = false;
            _tokenSource.Cancel();
            // Routes through OnBackButtonPressed, which cancels the already cancelled token again
            // with no further effect and then runs the default back handling.
            SendBackButtonPressed();
        }

        /// <summary>
        /// Starts false and changes only in the handlers above; for example, a batch that finishes
        /// untouched yields true, while one stopped by Cancel yields false.
        /// </summary>
        public bool PageResult { get; private set; }
    }
}
