/*
 * Each time this page appears, it starts the injected loop runner on a fixed command list. It
 * stops the runner by cancelling the token when the page disappears or when the runner raises
 * Canceled.
 */
using System;
using System.Collections.Generic;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Pages.Functions.Variables;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.CommandsRunning
{
    public class BackgroundLoopCommandsRunningPage : ContentPage
    {
        protected ICommandsRunner CommandsRunner;
        private readonly IEnumerable<ICommand> _commands;

        private System.Threading.CancellationTokenSource _tokenSource;

        public BackgroundLoopCommandsRunningPage(Func<Page, ISingleCommandRunner> singleCommandRunner,
            Func<ISingleCommandRunner, CommandsLoopRunner> commandsRunner, IEnumerable<ICommand> commands)
        {
            InitCommandsRunner(singleCommandRunner, commandsRunner);
            _commands = commands;
        }

        private void InitCommandsRunner(Func<Page, ISingleCommandRunner> singleCommandRunner,
            Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {

            // The single-command runner is built with this page as its host and is then wrapped by
            // the loop runner.
            CommandsRunner = commandsRunner(singleCommandRunner(this));
        }

        protected override void OnAppearing()
        {
            CommandsRunner.Canceled += CommandsRunnerOnCanceled;
            // Every appearance hands the runner a fresh token and the same command list, since the
            // previous token was cancelled on disappearing.
            _tokenSource = new System.Threading.CancellationTokenSource();
            CommandsRunner.Execute(_commands, _tokenSource.Token);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            CommandsRunner.Canceled -= CommandsRunnerOnCanceled;
            _tokenSource.Cancel();
            base.OnDisappearing();
        }

        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            // Turns a cancel reported by the runner into cancellation of the token the running
            // batch was given.
            _tokenSource.Cancel();
        }
    }
}
