/*
 * Error bits packed into a 16-bit word, one bit per fault, using bits 0 through 5.
 */
using System;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    [Flags]
    enum ErrorFlags : ushort
    {
        PCRxOverrun = 1 << 0,
        PCRxError = 1 << 1,
        HartRxOverrun = 1 << 2,
        HartRxError = 1 << 3,
        BluetoothError = 1 << 4,
        UnexpectedResetByWatchdog = 1 << 5
    }
}
