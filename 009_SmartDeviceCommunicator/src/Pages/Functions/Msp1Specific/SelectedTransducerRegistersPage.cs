/*
 * Shows the register values that Command137 reports for transducers Pt1 and Pt2, each in its own
 * table section. The constructor builds the labels and the view. It then gets a command runner
 * from the two factories and wraps one Command137 per transducer in a HartLongCommandTransaction
 * sent as primary master. Each time the page appears, it hooks the runner's events and runs both
 * transactions under a fresh cancellation token. When a transaction reports it has executed, the
 * matching command's values are written into that transducer's labels on the main thread.
 * Disappearing unhooks the events and cancels the run, so results from a run that is being stopped
 * do not update the page.
 */
using System;
using System.Globalization;
using System.Threading;
using Hart.CommandTransaction;
using Hart.Msp1Specific;
using Hart.Msp1Specific.Commands;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    public class SelectedTransducerRegistersPage : ContentPage
    {
        private readonly IModem _modem;
        /// <summary>
        /// Built from the single-command runner that the constructor's factory creates for this
        /// page.
        /// </summary>
        private ICommandsRunner _commandsRunner;
        /// <summary>
        /// Replaced on every OnAppearing, so each run gets its own token.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Label sets for Pt1 and Pt2; assigned by CreateView during construction, before any
        /// command can complete.
        /// </summary>
        private Labels _labels1;
        private Labels _labels2;

        /// <summary>
        /// Command objects whose properties SetLabels reads once the matching transaction has
        /// executed.
        /// </summary>
        private readonly Command137 _command137pt1;
        private readonly Command137 _command137pt2;

        /// <summary>
        /// Transactions that are passed to the runner; CommandsRunnerOnCommandExecuted compares by
        /// reference against these two fields to decide which label set to update.
        /// </summary>
        private readonly ICommand _command1;
        private readonly ICommand _command2;

        public SelectedTransducerRegistersPage(IModem modem, Hart.Universal.Device uniDevice,
                                               Func<Page, ISingleCommandRunner> singleCommandRunner,
                                               Func<ISingleCommandRunner, ICommandsRunner> commandsRunner)
        {
            // CreateView fills _labels1 and _labels2, so it must run before any code that calls
            // SetLabels.
            Content = CreateView();
            _modem = modem;
            _commandsRunner = commandsRunner(singleCommandRunner(this));

            // Both transducer commands share one Msp1Specific device wrapper built from the
            // universal device.
            var device = new Hart.Msp1Specific.Device(uniDevice);
            _command137pt1 = new Command137(device, TransducerIndex.Pt1);
            _command137pt2 = new Command137(device, TransducerIndex.Pt2);

            _command1 = new HartLongCommandTransaction(modem, _command137pt1, AppSettings.PrimaryMaster);
            _command2 = new HartLongCommandTransaction(modem, _command137pt2, AppSettings.PrimaryMaster);
        }

        protected override void OnAppearing()
        {
            // Subscribing here and unsubscribing in OnDisappearing keeps each handler attached at
            // most once, even when the page appears again.
            _commandsRunner.Canceled += CommandsRunnerOnCanceled;
            _commandsRunner.CommandExecuted += CommandsRunnerOnCommandExecuted;

            _tokenSource = new CancellationTokenSource();
            // Runs the Pt1 transaction and then the Pt2 transaction, both under the new token.
            _commandsRunner.Execute(new[] {_command1, _command2}, _tokenSource.Token);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _commandsRunner.CommandExecuted -= CommandsRunnerOnCommandExecuted;
            _commandsRunner.Canceled -= CommandsRunnerOnCanceled;

            // Stops the run started in OnAppearing; the events were already unhooked, so no label
            // updates follow.
            _tokenSource.Cancel();

            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Posts both the base handler and the pop to the main thread, since PopAsync is
            // awaited there.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                                           {
                                               base.OnBackButtonPressed();
                                               await Navigation.PopAsync();
                                           });

            // Returning true tells Xamarin.Forms that the back press is handled, so the default
            // navigation does not also pop the page.
            return true;
        }

        /// <summary>
        /// Passes a cancellation reported by the runner on to this page's token source.
        /// </summary>
        private void CommandsRunnerOnCanceled(object sender, CommandEventArgs commandEventArgs)
        {
            _tokenSource.Cancel();
        }

        /// <summary>
        /// Both checks are separate ifs, but one transaction object can match only one of the two
        /// fields.
        /// </summary>
        private void CommandsRunnerOnCommandExecuted(object sender, CommandEventArgs commandEventArgs)
        {
            if (commandEventArgs.Command == _command1)
                SetLabels(_labels1, _command137pt1);
            if (commandEventArgs.Command == _command2)
                SetLabels(_labels2, _command137pt2);
        }

        private View CreateView()
        {
            _labels1 = CreateLabels();
            _labels2 = CreateLabels();

            var table = new TableView
                        {
                            Intent = TableIntent.Settings,
                            HasUnevenRows = true,
                            Root = new TableRoot()
                                   {
                                       new TableSection(AppResources.TransducerPC1)
                                       {
                                           new ViewCell {View = CreateGrid(_labels1)}
                                       },
                                       new TableSection(AppResources.TransducerPC2)
                                       {
                                           new ViewCell {View = CreateGrid(_labels2)}
                                       }
                                   }
                        };

            return table;
        }

        /// <summary>
        /// Rows appear in the order listed, each pairing a caption with its label.
        /// </summary>
        private Grid CreateGrid(Labels labels)
        {
            return FormsHelper.CreateGrid(new[]
                   {
                       new Tuple<string, View>("ID", labels.Id),
                       new Tuple<string, View>(AppResources.Address + ":", labels.Address),
                       new Tuple<string, View>(AppResources.SoftwareRevision + ":", labels.SoftRevision),
                       new Tuple<string, View>(AppResources.HardwareRevision + ":", labels.HardRevision),
                       new Tuple<string, View>(AppResources.LowerLimit + ":", labels.Ltl),
                       new Tuple<string, View>(AppResources.UpperLimit + ":", labels.Utl),
                       new Tuple<string, View>(AppResources.LowerCompLimit + ":", labels.CompTempLow),
                       new Tuple<string, View>(AppResources.UpperCompLimit + ":", labels.CompTempHigh),
                       new Tuple<string, View>(AppResources.Damping + ":", labels.Damping),
                       new Tuple<string, View>(AppResources.MbReplyDelay + ":", labels.MbReplyDelay)
                   }, false);
        }

        /// <summary>
        /// Although Labels is a struct and is copied when passed to CreateGrid and SetLabels, its
        /// fields are references, so every copy points to the same Label instances shown on screen.
        /// </summary>
        private struct Labels
        {
            public Label Id;
            public Label Address;
            public Label SoftRevision;
            public Label HardRevision;
            public Label Ltl;
            public Label Utl;
            public Label CompTempLow;
            public Label CompTempHigh;
            public Label Damping;
            public Label MbReplyDelay;
        }

        /// <summary>
        /// Every label starts with empty text and stays empty until its transaction has executed.
        /// </summary>
        private Labels CreateLabels()
        {
            var labels = new Labels();
            labels.Id = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.Address = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.SoftRevision = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.HardRevision = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.Ltl = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.Utl = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.CompTempLow = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.CompTempHigh = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.Damping = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};
            labels.MbReplyDelay = new Label {Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand};

            return labels;
        }

        /// <summary>
        /// Label text is changed only on the main thread, since Xamarin.Forms views must be updated
        /// there, whichever thread raises CommandExecuted.
        /// </summary>
        private void SetLabels(Labels labels, Command137 command)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                           {
                                               // BitConverter.ToString formats the bytes as
                                               // hyphen-separated hex, e.g. bytes 0x1A and 0x2B
                                               // become "1A-2B".
                                               labels.Id.Text = BitConverter.ToString(command.Id);
                                               labels.Address.Text = command.Addr.ToString();
                                               labels.SoftRevision.Text = command.SoftVer.ToString();
                                               labels.HardRevision.Text = command.HardVer.ToString();
                                               // Limits, compensation temperatures and damping use
                                               // InvariantCulture, so they always show '.' as the
                                               // decimal separator whatever the phone's locale is;
                                               // address, revisions and reply delay use their
                                               // default ToString.
                                               labels.Ltl.Text = command.LTL.ToString(CultureInfo.InvariantCulture);
                                               labels.Utl.Text = command.UTL.ToString(CultureInfo.InvariantCulture);
                                               labels.CompTempHigh.Text = command.CompTempHi.ToString(CultureInfo.InvariantCulture);
                                               labels.CompTempLow.Text = command.CompTempLo.ToString(CultureInfo.InvariantCulture);
                                               labels.Damping.Text = command.Damping.ToString(CultureInfo.InvariantCulture);
                                               labels.MbReplyDelay.Text = command.MbReplyDelay.ToString();
                                           });
        }
    }
}
