using System;
using System.IO;
using StandIn.Screen;
using Xunit;

namespace Hart.Tests
{
    // The console platform is one per process (UI thread, Application.Current, properties file):
    // tests that use it share this collection so that they run one after another.
    [Collection("ConsoleScreen")]
    public class ConsolePlatformTests
    {
        /// <summary>
        /// Tests of the app begin behind the licence: the app is started as the start example
        /// starts it, on a fresh store, and the licence is accepted on its page.
        /// </summary>
        internal static ConsoleScreen StartAccepted()
        {
            var screen = Start(Path.Combine(Path.GetTempPath(), "amc-" + Guid.NewGuid() + ".txt"));
            Run(screen, "tap 1");
            return screen;
        }

        private static ConsoleScreen Start(string store)
        {
            PropertiesStore.File = store;
            ConsoleScreen.Output = TextWriter.Null;
            new SmartDeviceCommunicator.Droid.MainActivity().PerformCreate(null);
            return ConsoleScreen.Current;
        }

        private static void Run(ConsoleScreen screen, params string[] commands)
        {
            foreach (var command in commands)
                screen.Execute(command);
            UiThread.Current.WaitIdle();
        }

        [Fact]
        public void ScanRangeOfALastScanIsThereAfterARestart()
        {
            var store = Path.Combine(Path.GetTempPath(), "amc-" + Guid.NewGuid() + ".txt");
            // Accept the licence, demo mode, open the options, type a range and scan it.
            Run(Start(store), "tap 1", "tap 2", "tap 1", "text 4 3", "text 5 9", "tap 8", "wait 1", "quit");

            var screen = Start(store);
            Run(screen, "tap 2", "tap 1");

            // The store keeps the range as bytes, which the settings' getters require.
            var page = screen.Render();
            Assert.Contains("[4] entry: 3", page.Replace("  ", " ").Replace("  ", " "));
            Assert.Contains("[5] entry: 9", page.Replace("  ", " ").Replace("  ", " "));
        }
    }
}
