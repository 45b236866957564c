using System;
using System.IO;
using SmartDeviceCommunicator;
using StandIn.Screen;
using Xamarin.Forms;
using Xunit;

namespace Hart.Tests
{
    // The console platform is one per process (UI thread, Application.Current, properties file):
    // tests that use it share this collection so that they run one after another.
    [Collection("ConsoleScreen")]
    public class ConsolePlatformTests
    {
        [Fact]
        public void ScanRangeSettingsKeepTheirByteTypeAcrossARestart()
        {
            PropertiesStore.File = Path.Combine(Path.GetTempPath(), "amc-" + Guid.NewGuid() + ".txt");
            Forms.Init(Android.App.Application.Context, null);
            UiThread.Current.Invoke(() =>
            {
                new Application();
                AppSettings.ScanFrom = 3;
                AppSettings.ScanTo = 9;
                AppSettings.SaveAsync();
            });
            UiThread.Current.WaitIdle();

            // The getters read only a stored byte; any other type falls back to 0 and 15.
            var range = UiThread.Current.Invoke(() =>
            {
                new Application();
                return (AppSettings.ScanFrom, AppSettings.ScanTo);
            });
            Assert.Equal(((byte)3, (byte)9), range);
        }
    }
}
