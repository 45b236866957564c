using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Bluetooth;
using Autofac;
using Hart.CommandTransaction;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator;
using SmartDeviceCommunicator.Modules;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.BtmConfig;
using SmartDeviceCommunicator.Pages.CommandsRunning;
using SmartDeviceCommunicator.Runner;
using StandIn.Screen;
using Xamarin.Forms;
using Xunit;
using static Hart.Tests.AppStart;
using Device = Hart.Universal.Device;

namespace Hart.Tests
{
    /// <summary>
    /// The app shell (009): licence, modem page, device scan, command runs and modem configuration,
    /// started as examples/Start starts it (the head's MainActivity on the stand-in OS) and driven
    /// through the console screen's typed commands.
    /// </summary>
    [Collection("ConsoleScreen")]
    public class AppShellTests
    {
        /// <summary>
        /// Taps the turn-on button only when the page shows it. The wait for the Discover button
        /// matters because every caller taps that button next.
        /// </summary>
        private static void BluetoothOn(ConsoleScreen screen)
        {
            StandInBluetooth.Modem.PowerOn();
            if (screen.Render().Contains(AppResources.TurnBluetoothOn))
                Tap(screen, AppResources.TurnBluetoothOn);
            Assert.True(WaitFor(() => screen.Render().Contains(AppResources.DiscoverModem)));
        }

        [Fact]
        public void AcceptedLicenceShowsTheModemPageNowAndAtTheNextStart()
        {
            var store = NewStore();
            var screen = Start(store);
            Assert.Contains(AppResources.GeneralConditionsOfALicenseAgreement, screen.Render());

            Tap(screen, AppResources.Accept);
            Assert.Contains("Brasatra Mobile Configurator", screen.Render());

            screen = Start(store);
            Assert.Contains("Brasatra Mobile Configurator", screen.Render());
            Assert.DoesNotContain(AppResources.GeneralConditionsOfALicenseAgreement, screen.Render());
        }

        [Fact]
        public void DeclinedLicenceClosesTheAppAndAsksAgainAtTheNextStart()
        {
            var store = NewStore();
            var screen = Start(store);
            Tap(screen, AppResources.Exit);
            Assert.True(screen.IsFinished);

            screen = Start(store);
            Assert.Contains(AppResources.GeneralConditionsOfALicenseAgreement, screen.Render());
        }

        [Fact]
        public void DiscoveryEndShowsDiscoverAndDemoAgain()
        {
            var screen = StartAccepted();
            BluetoothOn(screen);

            Tap(screen, AppResources.DiscoverModem);
            Assert.True(WaitFor(() => screen.Render().Contains(StandInBluetooth.ModemName) && screen.Render().Contains(AppResources.DiscoverModem)));
            var shown = screen.Render();
            Assert.Contains("[ Demo mode ]", shown);
            Assert.DoesNotContain("(working...)", shown);

            // A second discovery empties the list on the UI thread, where the found modems are added.
            var modems = Field<ObservableCollection<GenericBtDevice>>(UiThread.Current.Invoke(() => ((NavigationPage)Application.Current.MainPage).CurrentPage), "_discoveredBtDevices");
            // Stays null until a Reset is seen, then records whether that Reset ran on the UI
            // thread.
            bool? clearedOnUiThread = null;
            modems.CollectionChanged += (sender, args) => { if (args.Action == NotifyCollectionChangedAction.Reset) clearedOnUiThread = UiThread.Current.IsCurrent; };
            Tap(screen, AppResources.DiscoverModem);
            // The second tap must clear the list before the test can check which thread did it.
            Assert.True(WaitFor(() => clearedOnUiThread.HasValue));
            Assert.True(clearedOnUiThread);
        }

        [Fact]
        public void ChoosingTheModemAfterDemoModeConnectsAndLeavesDemoMode()
        {
            var screen = StartAccepted();
            BluetoothOn(screen);
            Tap(screen, AppResources.DiscoverModem);
            Assert.True(WaitFor(() => screen.Render().Contains(StandInBluetooth.ModemName) && screen.Render().Contains(AppResources.DiscoverModem)));
            Tap(screen, "Demo mode");
            // In demo mode the page has no modem configuration button, so its return later shows
            // that demo mode has ended.
            Assert.DoesNotContain("Open BT Modem Config", screen.Render());
            screen.Execute("back");

            // The modem found before demo mode is still listed.
            screen.Execute("row " + Item(screen, StandInBluetooth.ModemName));

            // "(modal)" is rendered while the connect step still covers the page, so the test
            // waits for it to go before checking the buttons.
            Assert.True(WaitFor(() => screen.Render().Contains(AppResources.DeviceSelection) && !screen.Render().Contains("(modal)")));
            Assert.Contains("Open BT Modem Config", screen.Render());
            // The chosen modem's address is kept as the last used one and is read on the UI
            // thread.
            Assert.Equal(StandInBluetooth.Modem.Address, UiThread.Current.Invoke(() => AppSettings.LastUsedBtDeviceAddress));
        }

        [Fact]
        public void ModemConfigurationChangeShowsInTheNextStatusRead()
        {
            var screen = StartAccepted();
            BluetoothOn(screen);
            Tap(screen, AppResources.DiscoverModem);
            Assert.True(WaitFor(() => screen.Render().Contains(StandInBluetooth.ModemName) && screen.Render().Contains(AppResources.DiscoverModem)));
            screen.Execute("row " + Item(screen, StandInBluetooth.ModemName));
            Assert.True(WaitFor(() => screen.Render().Contains("Open BT Modem Config") && !screen.Render().Contains("(modal)")));
            Tap(screen, "Open BT Modem Config");
            Assert.True(WaitFor(() => screen.Render().Contains("HART BTM rev") && !screen.Render().Contains("(working...)")));

            // Takes the line that follows the "USB Compliant" heading, which is its switch row.
            Func<string> usb = () => screen.Render().Split('\n').SkipWhile(l => !l.StartsWith("USB Compliant")).Skip(1).First();
            var wasOn = usb().Contains("switch: on");
            // The bracketed number at the start of the row is the index that the toggle command
            // takes.
            screen.Execute("toggle " + Regex.Match(usb(), @"^\[(\d+)\]").Groups[1].Value);

            Assert.True(WaitFor(() => !screen.Render().Contains("(working...)")));
            Assert.Equal(!wasOn, usb().Contains("switch: on"));
            Assert.Equal(!wasOn, (StandInBluetooth.Modem.Flags & 2) != 0);
        }

        [Fact]
        public void FailedConnectStaysOnTheModemList()
        {
            var screen = StartAccepted();
            BluetoothOn(screen);
            UiThread.Current.Invoke(() =>
            {
                AppSettings.LastUsedBtDeviceAddress = "00:11:22:33:44:55";
                AppSettings.LastUsedBtDeviceName = "gone";
            });
            // Away and back: appearing seeds the empty list with the last used modem.
            Tap(screen, "Demo mode");
            screen.Execute("back");

            screen.Execute("row " + Item(screen, "gone"));
            Assert.True(WaitFor(() => screen.Render().Contains(AppResources.FailedToConnect)));
            Tap(screen, AppResources.Ok);

            var shown = screen.Render();
            Assert.Contains("Brasatra Mobile Configurator", shown);
            Assert.DoesNotContain("(modal)", shown);
            // After OK the modem list is back, with no modal left over it.
            Assert.Contains("[ Discover Modem ]", shown);
        }

        [Fact]
        public void AddressScanIsOfferedOnlyBelowAddress64()
        {
            var screen = StartAccepted();
            Tap(screen, "Demo mode");
            Tap(screen, "Options");
            // Indices of the entry rows; the first two are filled as a start and an end address.
            var boxes = screen.Render().Split('\n').Where(l => l.Contains("] entry:")).Select(l => Regex.Match(l, @"^\[(\d+)\]").Groups[1].Value).ToArray();
            screen.Execute("text " + boxes[0] + " 60");
            screen.Execute("text " + boxes[1] + " 66");
            // An end address of 66 is above the limit, so the scan button is rendered disabled.
            Assert.Contains(AppResources.DiscoverHartDevices + " ] (disabled)", screen.Render());

            screen.Execute("text " + boxes[0] + " 0");
            screen.Execute("text " + boxes[1] + " 15");
            Tap(screen, AppResources.DiscoverHartDevices);

            // The button line then ends with no "(disabled)" or "(working...)" suffix, which means
            // the scan is over; the rendered screen is passed as the failure message.
            Assert.True(WaitFor(() => Regex.IsMatch(screen.Render(), Regex.Escape(AppResources.DiscoverHartDevices) + @" \]\r?$", RegexOptions.Multiline)), screen.Render());
            Assert.Contains("DEMO1", screen.Render());
        }

        /// <summary>
        /// A command to an address nobody answers on the demo modem: its "No response" error
        /// status opens the Retry/Ignore/Cancel sheet.
        /// </summary>
        private static Task<bool> RunUnansweredCommand(ConsoleScreen screen)
        {
            var result = UiThread.Current.Invoke(() =>
            {
                // Short address 9 on the demo modem gets no answer.
                var command = new HartShortCommandTransaction(DemoMode.Modem, new Command0(new Device(9)), true);
                // The page comes from the Autofac container's factory, and the task returned is
                // the result of the modal page.
                var page = IoC.Container.Resolve<Func<IEnumerable<ICommand>, CommandsRunningPage>>()(new ICommand[] { command });
                return page.ShowModalAsync<CommandsRunningPage, bool>();
            });
            // The error sheet is open once its status text is rendered.
            Assert.True(WaitFor(() => screen.Render().Contains("No response")));
            return result;
        }

        [Fact]
        public void CancelInTheErrorSheetIsNotReportedDone()
        {
            var screen = StartAccepted();
            var result = RunUnansweredCommand(screen);

            screen.Execute("answer " + AppResources.Cancel);

            Assert.True(result.Wait(TimeSpan.FromSeconds(20)));
            // Cancel ends the run with false.
            Assert.False(result.Result);
        }

        [Fact]
        public void ModalOverTheRunningBatchDoesNotStartItAgain()
        {
            var screen = StartAccepted();
            var result = RunUnansweredCommand(screen);

            // A modal on top while the batch waits for the answer, as the reconnect page is.
            UiThread.Current.Invoke(() => Application.Current.MainPage.Navigation.PushModalAsync(new ContentPage { Title = "over" }));
            UiThread.Current.Invoke(() => Application.Current.MainPage.Navigation.PopModalAsync());
            UiThread.Current.WaitIdle();
            // Gives a second start time to show itself before the sheet is answered.
            System.Threading.Thread.Sleep(1000);
            screen.Execute("answer " + AppResources.Ignore);

            Assert.True(result.Wait(TimeSpan.FromSeconds(20)));
            // Ignore ends the run with true.
            Assert.True(result.Result);
            UiThread.Current.WaitIdle();
            // Had the batch started again, its unanswered command would render "No response" once
            // more.
            Assert.DoesNotContain("No response", screen.Render());
        }

        [Fact]
        public void PowerOffTimeSetNeedsANumberUpTo60()
        {
            StartAccepted();
            // The page is built for the demo modem, and its private button and entry are read
            // through Field.
            var (set, time) = UiThread.Current.Invoke(() =>
            {
                var page = IoC.Container.Resolve<Func<IModem, BtmConfigPage>>()(DemoMode.Modem);
                return (Field<Button>(page, "_setTimeToOffButton"), Field<Entry>(page, "_timeToOff"));
            });

            // With the entry empty, the button is disabled.
            Assert.False(UiThread.Current.Invoke(() => set.IsEnabled));
            // Each text is set and read back inside one UI-thread call; 61 keeps the button
            // disabled and 60 enables it.
            Assert.False(UiThread.Current.Invoke(() => { time.Text = "61"; return set.IsEnabled; }));
            Assert.True(UiThread.Current.Invoke(() => { time.Text = "60"; return set.IsEnabled; }));
        }
    }
}
