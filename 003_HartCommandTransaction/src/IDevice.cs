/*
 * A device that exposes its status as a formattable value.
 */
namespace Hart.CommandTransaction
{
    using System;

    public interface IDevice
    {
        IFormattable DeviceStatus { get; }
    }
}
