/*
 * Device kinds as flags; every member is a distinct bit from 0x01 to 0x40, so values can be
 * combined.
 */
using System;

namespace SmartDeviceCommunicator.Domain
{
    [Flags]
    public enum SupportedDevice
    {
        Generic = 0x01,
        Mpc = 0x02,
        Mpt = 0x04,
        Msp1 = 0x08,
        APIS1XX = 0x0010,
        APIS2XX = 0x0020,
        GenericWithoutApis = 0x0040
    }
}
