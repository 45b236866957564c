/*
 * Flags for what implicit use covers; Default equals Itself (1), and WithMembers equals 3.
 */
using System;

namespace SmartDeviceCommunicator.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
    }
}
