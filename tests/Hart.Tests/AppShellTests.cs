using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Bluetooth;
using Autofac;
using Hart.CommandTransaction;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator;
using SmartDeviceCommunicator.Modules;
using SmartDeviceCommunicator.Pages.BtmConfig;
using SmartDeviceCommunicator.Pages.CommandsRunning;
using SmartDeviceCommunicator.Runner;
using StandIn.Screen;
using Xamarin.Forms;
using Xunit;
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
        private static string NewStore() => Path.Combine(Path.GetTempPath(), "amc-shell-" + Guid.NewGuid() + ".txt");

        private static ConsoleScreen Start(string store)
        {
            PropertiesStore.File = store;
            ConsoleScreen.Output = TextWriter.Null;
            new SmartDeviceCommunicator.Droid.MainActivity().PerformCreate(null);
            return ConsoleScreen.Current;
        }

        /// <summary>
        /// A first start, accepting the licence on its page.
        /// </summary>
        private static ConsoleScreen StartAccepted()
        {
            var screen = Start(NewStore());
            Tap(screen, AppResources.Accept);
            return screen;
        }

        private static bool WaitFor(ConsoleScreen screen, Func<string, bool> shown, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!shown(screen.Render()))
            {
                if (DateTime.UtcNow > until)
                    return false;
                UiThread.Current.WaitIdle(1000);
                System.Threading.Thread.Sleep(50);
            }
            return true;
        }

        private static int Item(ConsoleScreen screen, string text)
        {
            var rendered = screen.Render();
            foreach (var line in rendered.Split('\n'))
            {
                var number = Regex.Match(line, @"^\[(\d+)\]");
                if (number.Success && line.Contains(text))
                    return int.Parse(number.Groups[1].Value);
            }
            throw new Xunit.Sdk.XunitException("no item '" + text + "' on\n" + rendered);
        }

        private static void Tap(ConsoleScreen screen, string text) => screen.Execute("tap " + Item(screen, text));

        private static void BluetoothOn(ConsoleScreen screen)
        {
            StandInBluetooth.Modem.PowerOn();
            if (screen.Render().Contains(AppResources.TurnBluetoothOn))
                Tap(screen, AppResources.TurnBluetoothOn);
            Assert.True(WaitFor(screen, s => s.Contains(AppResources.DiscoverModem)));
        }

        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        [Fact]
        public void AppResourcesAreEmbeddedUnderTheDesignersBaseName()
        {
            Assert.Equal("Accept", AppResources.Accept);
            // Multi-line text with XML-escaped quotes in the designer comment.
            Assert.StartsWith("PV Determine how in-channel calibration will act in case the measured value exceeds H.\n\n\"Tracks\" – Follows H parameter\n", AppResources.ClampH);
            Assert.EndsWith("What is C and what are the two values parameters?", AppResources.ClampH);
            Assert.Equal("ADC can't config", AppResources.ResourceManager.GetString("AdcInterfaceError"));
            Assert.False(string.IsNullOrWhiteSpace(AppResources.AutomaticSystemStability_Tips));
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
            Assert.True(WaitFor(screen, s => s.Contains(StandInBluetooth.ModemName) && s.Contains(AppResources.DiscoverModem)));
            var shown = screen.Render();
            Assert.Contains("[ Demo mode ]", shown);
            Assert.DoesNotContain("(working...)", shown);
        }

        [Fact]
        public void ChoosingTheModemAfterDemoModeConnectsAndLeavesDemoMode()
        {
            var screen = StartAccepted();
            BluetoothOn(screen);
            Tap(screen, AppResources.DiscoverModem);
            Assert.True(WaitFor(screen, s => s.Contains(StandInBluetooth.ModemName) && s.Contains(AppResources.DiscoverModem)));
            Tap(screen, "Demo mode");
            Assert.DoesNotContain("Open BT Modem Config", screen.Render());
            screen.Execute("back");

            // The modem found before demo mode is still listed.
            screen.Execute("row " + Item(screen, StandInBluetooth.ModemName));

            Assert.True(WaitFor(screen, s => s.Contains(AppResources.DeviceSelection) && !s.Contains("(modal)")));
            Assert.Contains("Open BT Modem Config", screen.Render());
            Assert.Equal(StandInBluetooth.Modem.Address, UiThread.Current.Invoke(() => AppSettings.LastUsedBtDeviceAddress));
        }

        [Fact]
        public void ModemConfigurationChangeShowsInTheNextStatusRead()
        {
            var screen = StartAccepted();
            BluetoothOn(screen);
            Tap(screen, AppResources.DiscoverModem);
            Assert.True(WaitFor(screen, s => s.Contains(StandInBluetooth.ModemName) && s.Contains(AppResources.DiscoverModem)));
            screen.Execute("row " + Item(screen, StandInBluetooth.ModemName));
            Assert.True(WaitFor(screen, s => s.Contains("Open BT Modem Config") && !s.Contains("(modal)")));
            Tap(screen, "Open BT Modem Config");
            Assert.True(WaitFor(screen, s => s.Contains("HART BTM rev") && !s.Contains("(working...)")));

            Func<string> usb = () => screen.Render().Split('\n').SkipWhile(l => !l.StartsWith("USB Compliant")).Skip(1).First();
            var wasOn = usb().Contains("switch: on");
            screen.Execute("toggle " + Regex.Match(usb(), @"^\[(\d+)\]").Groups[1].Value);

            Assert.True(WaitFor(screen, s => !s.Contains("(working...)")));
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
            Assert.True(WaitFor(screen, s => s.Contains(AppResources.FailedToConnect)));
            Tap(screen, AppResources.Ok);

            var shown = screen.Render();
            Assert.Contains("Brasatra Mobile Configurator", shown);
            Assert.DoesNotContain("(modal)", shown);
            Assert.Contains("[ Discover Modem ]", shown);
        }

        [Fact]
        public void AddressScanUpToAddress255Ends()
        {
            var screen = StartAccepted();
            Tap(screen, "Demo mode");
            Tap(screen, "Options");
            var boxes = screen.Render().Split('\n').Where(l => l.Contains("] entry:")).Select(l => Regex.Match(l, @"^\[(\d+)\]").Groups[1].Value).ToArray();
            screen.Execute("text " + boxes[0] + " 253");
            screen.Execute("text " + boxes[1] + " 255");
            Tap(screen, AppResources.DiscoverHartDevices);
            Assert.Contains(AppResources.DiscoverHartDevices + " ] (disabled)", screen.Render());

            Assert.True(WaitFor(screen, s => Regex.IsMatch(s, Regex.Escape(AppResources.DiscoverHartDevices) + @" \]\r?$", RegexOptions.Multiline)), screen.Render());
        }

        /// <summary>
        /// A command to an address nobody answers on the demo modem: its "No response" error
        /// status opens the Retry/Ignore/Cancel sheet.
        /// </summary>
        private static Task<bool> RunUnansweredCommand(ConsoleScreen screen)
        {
            var result = UiThread.Current.Invoke(() =>
            {
                var command = new HartShortCommandTransaction(DemoMode.Modem, new Command0(new Device(9)), true);
                var page = IoC.Container.Resolve<Func<IEnumerable<ICommand>, CommandsRunningPage>>()(new ICommand[] { command });
                return page.ShowModalAsync<CommandsRunningPage, bool>();
            });
            Assert.True(WaitFor(screen, s => s.Contains("No response")));
            return result;
        }

        [Fact]
        public void CancelInTheErrorSheetIsNotReportedDone()
        {
            var screen = StartAccepted();
            var result = RunUnansweredCommand(screen);

            screen.Execute("answer " + AppResources.Cancel);

            Assert.True(result.Wait(TimeSpan.FromSeconds(20)));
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
            System.Threading.Thread.Sleep(1000);
            screen.Execute("answer " + AppResources.Ignore);

            Assert.True(result.Wait(TimeSpan.FromSeconds(20)));
            Assert.True(result.Result);
            UiThread.Current.WaitIdle();
            Assert.DoesNotContain("No response", screen.Render());
        }

        [Fact]
        public void PowerOffTimeSetNeedsANumberUpTo60()
        {
            StartAccepted();
            var (set, time) = UiThread.Current.Invoke(() =>
            {
                var page = IoC.Container.Resolve<Func<IModem, BtmConfigPage>>()(DemoMode.Modem);
                return (Field<Button>(page, "_setTimeToOffButton"), Field<Entry>(page, "_timeToOff"));
            });

            Assert.False(UiThread.Current.Invoke(() => set.IsEnabled));
            Assert.False(UiThread.Current.Invoke(() => { time.Text = "61"; return set.IsEnabled; }));
            Assert.True(UiThread.Current.Invoke(() => { time.Text = "60"; return set.IsEnabled; }));
        }
    }
}
