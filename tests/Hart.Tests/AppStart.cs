using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using SmartDeviceCommunicator;
using StandIn.Screen;
using Xunit;

namespace Hart.Tests
{
    /// <summary>
    /// Starts the app as the start example starts it (the head's MainActivity on the stand-in OS)
    /// and drives its console screen. Every property store it makes lies in one folder, which is
    /// deleted once the tests of the collection are done.
    /// </summary>
    public static class AppStart
    {
        private static readonly string Stores = Path.Combine(Path.GetTempPath(), "amc-tests-" + Guid.NewGuid());

        internal static string NewStore() => Path.Combine(Directory.CreateDirectory(Stores).FullName, Guid.NewGuid() + ".txt");

        internal static ConsoleScreen Start(string store)
        {
            PropertiesStore.File = store;
            ConsoleScreen.Output = TextWriter.Null;
            new SmartDeviceCommunicator.Droid.MainActivity().PerformCreate(null);
            return ConsoleScreen.Current;
        }

        /// <summary>
        /// Tests of the app begin behind the licence: a first start, accepting it on its page.
        /// </summary>
        internal static ConsoleScreen StartAccepted()
        {
            var screen = Start(NewStore());
            Tap(screen, AppResources.Accept);
            return screen;
        }

        internal static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                    return false;
                UiThread.Current.WaitIdle(1000);
                Thread.Sleep(50);
            }
            return true;
        }

        internal static int Item(ConsoleScreen screen, string text)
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

        internal static void Tap(ConsoleScreen screen, string text)
        {
            UiThread.Current.WaitIdle();
            screen.Execute("tap " + Item(screen, text));
            UiThread.Current.WaitIdle();
        }

        internal static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        public sealed class StoresCleanup : IDisposable
        {
            public void Dispose()
            {
                if (Directory.Exists(Stores))
                    Directory.Delete(Stores, true);
            }
        }
    }

    // The console platform is one per process (UI thread, Application.Current, properties file):
    // tests that use it share this collection so that they run one after another.
    [CollectionDefinition("ConsoleScreen")]
    public class ConsoleScreenCollection : ICollectionFixture<AppStart.StoresCleanup>
    {
    }
}
