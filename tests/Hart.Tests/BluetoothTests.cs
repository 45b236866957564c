using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Bluetooth;
using Hart.Universal;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;
using Xunit;
using Device = Hart.Universal.Device;

namespace Hart.Tests
{
    /// <summary>
    /// The Android head's Bluetooth services (010), fetched as the app fetches them, over the
    /// stand-in adapter and the stand-in HART modem with its loop. These turn the adapter and the
    /// modem off and on: they share the collection of the other tests using them and the screen,
    /// so none run alongside.
    /// </summary>
    [Collection("ConsoleScreen")]
    public class BluetoothTests
    {
        /// <summary>
        /// Upper bound for every wait on an event or a worker thread. A wait that times out fails
        /// its assert instead of blocking the run.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private readonly IBluetoothAdapter _adapter;
        private readonly IBluetoothConnection _connection;

        public BluetoothTests()
        {
            // Forms.Init runs once per process; later test instances find IsInitialized set and
            // skip it.
            if (!Forms.IsInitialized)
                Forms.Init(Android.App.Application.Context, null);

            _adapter = DependencyService.Get<IBluetoothAdapter>();
            _connection = DependencyService.Get<IBluetoothConnection>();
            // An earlier test may have left the modem powered off, so it is powered on before the
            // adapter and any connect need it.
            StandInBluetooth.Modem.PowerOn();
            TurnOn();
        }

        private void TurnOn()
        {
            // Returns at once when the adapter is already on. Otherwise the handler is attached
            // before the enable request, so an AdapterOn raised straight away is not missed.
            if (_adapter.IsEnabled)
                return;
            using (var on = new ManualResetEventSlim())
            {
                EventHandler handler = (s, e) => on.Set();
                _adapter.AdapterOn += handler;
                _adapter.RequestBluetoothEnable();
                Assert.True(on.Wait(Wait));
                _adapter.AdapterOn -= handler;
            }
        }

        /// <summary>
        /// Connects from a worker thread, as the app's reconnect page does.
        /// </summary>
        private void Connect(string address)
        {
            // Connect blocks until the link is up or has failed, so it runs on its own thread, and
            // Join bounds how long the test waits for it.
            var worker = new Thread(() => _connection.Connect(address));
            worker.Start();
            Assert.True(worker.Join(Wait));
        }

        private void ConnectToModem()
        {
            // Keeps an active link that already goes to the modem. An inactive link, or one to
            // another address, leads to a fresh Connect.
            if (_connection.Active && _connection.Address == StandInBluetooth.Modem.Address)
                return;
            Connect(StandInBluetooth.Modem.Address);
            Assert.True(_connection.Active);
        }

        [Fact]
        public void DiscoveryFindsTheModemOnceOnTheUiThread()
        {
            var found = new List<GenericBtDevice>();
            var onUiThread = true;
            using (var finished = new ManualResetEventSlim())
            {
                EventHandler<BtDeviceEventArgs> onFound = (s, e) =>
                {
                    // With &=, one FoundDevice event raised off the UI thread leaves the flag
                    // false for good, and the final assert then fails.
                    onUiThread &= StandIn.Screen.UiThread.Current.IsCurrent;
                    found.Add(e.Device);
                };
                EventHandler onFinished = (s, e) => finished.Set();
                _adapter.FoundDevice += onFound;
                _adapter.DiscoveryFinished += onFinished;

                _adapter.StartDiscovery();
                Assert.True(finished.Wait(Wait));

                _adapter.FoundDevice -= onFound;
                _adapter.DiscoveryFinished -= onFinished;
            }

            // Assert.Single fails on zero reports and on duplicates, so the modem must be reported
            // exactly once.
            var modem = Assert.Single(found);
            Assert.Equal(StandInBluetooth.Modem.Address, modem.Address);
            Assert.Equal(StandInBluetooth.ModemName, modem.Name);
            Assert.True(onUiThread);
        }

        [Fact]
        public void NoDiscoveryEventsAfterTheAdapterTurnsOff()
        {
            var events = new List<string>();
            using (var started = new ManualResetEventSlim())
            using (var off = new ManualResetEventSlim())
            {
                EventHandler onStarted = (s, e) => started.Set();
                EventHandler onOff = (s, e) => { events.Add("off"); off.Set(); };
                EventHandler onFinished = (s, e) => events.Add("finished");
                EventHandler<BtDeviceEventArgs> onFound = (s, e) => events.Add("found");
                _adapter.DiscoveryStarted += onStarted;
                _adapter.AdapterOff += onOff;
                _adapter.DiscoveryFinished += onFinished;
                _adapter.FoundDevice += onFound;

                _adapter.StartDiscovery();
                Assert.True(started.Wait(Wait));
                // Switches the adapter off through the Android adapter itself, not through the
                // service, while the inquiry is still running.
                BluetoothAdapter.DefaultAdapter.Disable();
                Assert.True(off.Wait(Wait));
                // Longer than the rest of the inquiry would have taken.
                Thread.Sleep(3500);

                _adapter.DiscoveryStarted -= onStarted;
                _adapter.AdapterOff -= onOff;
                _adapter.DiscoveryFinished -= onFinished;
                _adapter.FoundDevice -= onFound;
            }

            // Only the "off" entry may be present: no found device and no finished event may
            // follow once the adapter is off.
            Assert.Equal(new[] { "off" }, events.ToArray());
            Assert.False(_adapter.IsDiscovering);
            // Re-enables the adapter for the tests that follow.
            TurnOn();
        }

        [Fact]
        public void ConnectReportsConnectingThenConnectedAndFramesReachTheLoop()
        {
            // Drops any link left by an earlier test, so the recorded states begin with a connect.
            _connection.Stop();
            var states = new List<ConnectionState>();
            EventHandler<GenricEventArgs<ConnectionState>> onState = (s, e) => states.Add(e.Object);
            _connection.StateChange += onState;
            Connect(StandInBluetooth.Modem.Address);
            _connection.StateChange -= onState;

            Assert.Equal(new[] { ConnectionState.STATE_CONNECTING, ConnectionState.STATE_CONNECTED }, states.ToArray());
            Assert.True(_connection.Active);

            // Command 0 to poll address 3 and back, twice: the link stays up between frames.
            for (var i = 0; i < 2; i++)
            {
                var device = new Device(3);
                var transaction = new HartShortCommandTransaction(_connection, new Command0(device));
                // Execute sends the frame and handles the reply. When it succeeds, Command0 fills
                // the Device's identity, which the asserts below check.
                transaction.Execute();

                Assert.False(transaction.Status.IsError, transaction.Status.ToString());
                Assert.Equal(188, device.ManufacturerId);
                Assert.Equal(122, device.DeviceType);
            }
            Assert.True(_connection.Active);
        }

        [Fact]
        public void ScanByTagFindsTheDeviceAndAnAddressWithoutDeviceGetsNoResponse()
        {
            ConnectToModem();

            var device = new Device();
            var command13 = new Command13(device);
            // Command11 runs first and Command13 then reads from the same Device. The asserts show
            // the device was found by the tag "TT-103" and its device type filled in.
            new HartLongCommandTransaction(_connection, new Command11(device, "TT-103")).Execute();
            var tagRead = new HartLongCommandTransaction(_connection, command13);
            tagRead.Execute();

            Assert.False(tagRead.Status.IsError, tagRead.Status.ToString());
            Assert.Equal(122, device.DeviceType);
            // Trimmed because the tag read back can carry padding.
            Assert.Equal("TT-103", command13.Tag.Trim());

            var stopwatch = Stopwatch.StartNew();
            var nobody = new HartShortCommandTransaction(_connection, new Command0(new Device(9)));
            nobody.Execute();
            Assert.IsType<Hart.CommandTransaction.Statuses.NoResponse>(nobody.Status);
            // A poll address with no device must end in NoResponse within three seconds, and the
            // link must still be active afterwards.
            Assert.True(stopwatch.ElapsedMilliseconds < 3000);
            Assert.True(_connection.Active);
        }

        [Fact]
        public void LostLinkThrowsWriteException()
        {
            ConnectToModem();

            // "da" turns the modem off, and with it the link.
            _connection.SendFrame(Encoding.ASCII.GetBytes("da"), new byte[0]);
            var transaction = new HartShortCommandTransaction(_connection, new Command0(new Device(1)));

            // With the link gone, Execute throws WriteException, and the connection then reports
            // itself inactive.
            Assert.Throws<WriteException>(() => transaction.Execute());
            Assert.False(_connection.Active);
            // Powers the modem back on for the tests that follow.
            StandInBluetooth.Modem.PowerOn();
        }
    }

    internal static class HeadAssembly
    {
        /// <summary>
        /// DependencyService scans the loaded assemblies once, at its first use: the head's
        /// assembly is loaded before any test, as it is when the OS starts its activity.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Load()
        {
            // Naming the type forces its assembly to load. The string result is not used. As a
            // module initializer, this runs before any other code of the test assembly.
            typeof(SmartDeviceCommunicator.Droid.Services.BluetoothConnectionService).ToString();
        }
    }
}
