/*
 * Bluetooth link to one address that also acts as an IModem, reporting ConnectionState changes
 * through StateChange.
 */
using System;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Domain
{
    public interface IBluetoothConnection : IModem
    {
        void Connect(string address);
        void Stop();

        string Address { get; }

        event EventHandler<GenricEventArgs<ConnectionState>> StateChange;
    }
}
