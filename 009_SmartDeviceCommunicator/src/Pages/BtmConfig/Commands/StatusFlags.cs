/*
 * Status bits in a 16-bit word, bits 0 to 6; Gain0 and Gain1 occupy bits 3 and 4.
 */
using System;

namespace SmartDeviceCommunicator.Pages.BtmConfig.Commands
{
    [Flags]
    enum StatusFlags : ushort
    {
        Squawk = 1 << 0,
        USB_Compliant = 1 << 1, 
        Direction_USB = 1 << 2,
        Gain0 = 1 << 3,
        Gain1 = 1 << 4,
        HighSensitivity = 1 << 5,
        CDPolarityReversed = 1 << 6,
    }
}
