/*
 * Event arguments carrying one GenericBtDevice, set by the constructor and read-only to handlers.
 */
using System;

namespace SmartDeviceCommunicator.Domain
{
    public class BtDeviceEventArgs : EventArgs
    {
        public GenericBtDevice Device { get; private set; }

        public BtDeviceEventArgs(GenericBtDevice device)
        {
            Device = device;
        }
    }
}
