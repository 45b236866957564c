/*
 * Forwards adapter commands to the platform adapter and turns broadcasts into events. The
 * constructor registers a nested Receiver for four actions, and the Receiver hands each broadcast
 * to OnReceive. _adapterOn holds the last on/off state reported, so AdapterOn and AdapterOff
 * strictly alternate and gate the discovery events. _foundAddresses is emptied when a discovery
 * starts and filled as devices are reported; it is used only under its own lock. StartDiscovery,
 * CancelDiscovery and the enable calls return at once, and their outcome arrives later as
 * broadcasts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Android.Content;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;
using Application = Android.App.Application;

[assembly: Dependency(typeof(SmartDeviceCommunicator.Droid.Services.BluetoothAdapterService))]

namespace SmartDeviceCommunicator.Droid.Services
{
    /// <summary>
    /// The phone's Bluetooth adapter for shared code. Adapter on/off and discovery come in as
    /// system broadcasts and go out as events on the UI thread. Discovery events stop once the
    /// adapter is going off, and each address is reported once per discovery.
    /// </summary>
    public class BluetoothAdapterService : IBluetoothAdapter
    {
        private readonly BluetoothAdapter _adapter = BluetoothAdapter.DefaultAdapter;
        private readonly HashSet<string> _foundAddresses = new HashSet<string>();
        private bool _adapterOn;

        public BluetoothAdapterService()
        {
            // Starting from the current state means a later state-changed broadcast of On for an
            // adapter already on raises no second AdapterOn.
            _adapterOn = IsEnabled;

            var filter = new IntentFilter(BluetoothAdapter.ActionStateChanged);
            filter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
            filter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
            filter.AddAction(BluetoothDevice.ActionFound);
            // The Receiver keeps a reference to this service and passes every matching broadcast
            // to OnReceive.
            Application.Context.RegisterReceiver(new Receiver(this), filter);
        }

        public bool IsEnabled => _adapter != null && _adapter.IsEnabled;

        public bool IsDiscovering => _adapter != null && _adapter.IsDiscovering;

        public bool Exists => _adapter != null;

        public event EventHandler<BtDeviceEventArgs> FoundDevice;
        public event EventHandler DiscoveryStarted;
        public event EventHandler DiscoveryFinished;
        public event EventHandler AdapterOn;
        public event EventHandler AdapterOff;

        /// <summary>
        /// Discovery needs the Bluetooth permissions only, which the manifest grants at install.
        /// </summary>
        public void GrantPermissions()
        {
        }

        public void StartDiscovery()
        {
            _adapter.StartDiscovery();
        }

        public void CancelDiscovery()
        {
            _adapter.CancelDiscovery();
        }

        public bool Enable()
        {
            // Returns the adapter's answer; RequestBluetoothEnable makes the same call but drops
            // it.
            return _adapter.Enable();
        }

        /// <summary>
        /// Turns Bluetooth on; AdapterOn follows when it is on.
        /// </summary>
        public void RequestBluetoothEnable()
        {
            _adapter.Enable();
        }

        public IEnumerable<GenericBtDevice> GetPairedDevices()
        {
            // ToList builds the list at the time of the call, from the adapter's bonded devices.
            return _adapter.BondedDevices.Select(d => new GenericBtDevice(d.Address, d.Name)).ToList();
        }

        private void OnReceive(Intent intent)
        {
            switch (intent.Action)
            {
                case BluetoothAdapter.ActionStateChanged:
                    // If the state extra is missing, it reads as Off, so that broadcast raises
                    // AdapterOff when the adapter was reported on.
                    var state = (State)intent.GetIntExtra(BluetoothAdapter.ExtraState, (int)State.Off);
                    // TurningOn and TurningOff count as not on. For On, TurningOff, Off,
                    // AdapterOff is raised at TurningOff and the final Off raises nothing.
                    if (state == State.On && !_adapterOn)
                    {
                        _adapterOn = true;
                        // The handler is read when the lambda runs on the main thread, not when
                        // the broadcast arrives.
                        Device.BeginInvokeOnMainThread(() => AdapterOn?.Invoke(this, EventArgs.Empty));
                    }
                    else if (state != State.On && _adapterOn)
                    {
                        _adapterOn = false;
                        Device.BeginInvokeOnMainThread(() => AdapterOff?.Invoke(this, EventArgs.Empty));
                    }
                    break;

                case BluetoothAdapter.ActionDiscoveryStarted:
                    // While the adapter is reported off, discovery broadcasts are dropped.
                    if (!_adapterOn)
                        break;
                    // Clearing at each start makes the once-per-address rule apply per discovery.
                    lock (_foundAddresses)
                        _foundAddresses.Clear();
                    Device.BeginInvokeOnMainThread(() => DiscoveryStarted?.Invoke(this, EventArgs.Empty));
                    break;

                case BluetoothAdapter.ActionDiscoveryFinished:
                    if (_adapterOn)
                        Device.BeginInvokeOnMainThread(() => DiscoveryFinished?.Invoke(this, EventArgs.Empty));
                    break;

                case BluetoothDevice.ActionFound:
                    var device = intent.GetParcelableExtra<BluetoothDevice>(BluetoothDevice.ExtraDevice);
                    if (!_adapterOn || device == null)
                        break;
                    lock (_foundAddresses)
                        if (!_foundAddresses.Add(device.Address))
                            break;
                    // The name extra wins over the device's own name; both may be null.
                    var name = intent.GetStringExtra(BluetoothDevice.ExtraName) ?? device.Name;
                    // When the RSSI extra is absent, the device is reported with 0.
                    var rssi = intent.GetShortExtra(BluetoothDevice.ExtraRssi, 0);
                    var found = new GenericBtDevice(device.Address, name, rssi);
                    Device.BeginInvokeOnMainThread(() => FoundDevice?.Invoke(this, new BtDeviceEventArgs(found)));
                    break;
            }
        }

        private class Receiver : BroadcastReceiver
        {
            private readonly BluetoothAdapterService _service;

            public Receiver(BluetoothAdapterService service)
            {
                _service = service;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // The context passed in is not used; only the intent is forwarded.
                _service.OnReceive(intent);
            }
        }
    }
}
