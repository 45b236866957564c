/*
 * Abstracts a Bluetooth adapter: queries for whether it exists, is enabled and is discovering,
 * plus permission, enable and discovery calls. Events report found devices, the start and end of
 * discovery, and the adapter turning on or off.
 */
using System;
using System.Collections.Generic;

namespace SmartDeviceCommunicator.Domain
{
    public interface IBluetoothAdapter
    {
        bool IsEnabled { get; }
        bool IsDiscovering { get; }  
        bool Exists { get; }

        event EventHandler<BtDeviceEventArgs> FoundDevice;
        event EventHandler DiscoveryStarted;
        event EventHandler DiscoveryFinished;
        event EventHandler AdapterOn;
        event EventHandler AdapterOff;

        void GrantPermissions();
        void StartDiscovery();
        void CancelDiscovery();
        bool Enable();
        void RequestBluetoothEnable();

        IEnumerable<GenericBtDevice> GetPairedDevices();
    }
}
