/*
 * Returns the four variable assignments as four bytes in primary, secondary, tertiary, quaternary
 * order.
 */
using System;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command50Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command50Stub(DeviceStub device) :
            base(50, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            // Convert.ToByte takes each assignment's numeric value and throws OverflowException if
            // one is above 255.
            return new byte[]
            {
                Convert.ToByte(_device.PrimaryVariableAssignments),
                Convert.ToByte(_device.SecondaryVariableAssignments),
                Convert.ToByte(_device.TertiaryVariableAssignments),
                Convert.ToByte(_device.QuaternaryVariableAssignments)
            };
        }
    }
}
