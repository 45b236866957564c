/*
 * Reads or writes the four variable assignments, one byte each, in primary to quaternary order;
 * its read layout matches the command 50 stub.
 */
using System;
using Hart.Universal.Commands;
using Hart.Universal.Tables;

namespace Hart.Universal.Mocks.CommandStubs
{
    internal class Command51Stub : HartCommand
    {
        private readonly DeviceStub _device;
        public Command51Stub(DeviceStub device) :
            base(51, device.Device, string.Empty)
        {
            _device = device;
        }
        public override byte[] GetData()
        {
            return new byte[]
            {
                Convert.ToByte(_device.PrimaryVariableAssignments),
                Convert.ToByte(_device.SecondaryVariableAssignments),
                Convert.ToByte(_device.TertiaryVariableAssignments),
                Convert.ToByte(_device.QuaternaryVariableAssignments)
            };
        }
        public override bool SetData(byte[] data)
        {
            // Each byte present updates one slot, so a 2-byte request changes primary and
            // secondary and leaves the other two as they were.
            if (data.Length != 0)
            {
                _device.PrimaryVariableAssignments = ToEnum(data[0]);
            }
            if (data.Length > 1)
            {
                _device.SecondaryVariableAssignments = ToEnum(data[1]);
            }
            if (data.Length > 2)
            {
                _device.TertiaryVariableAssignments = ToEnum(data[2]);
            }
            if (data.Length > 3)
            {
                _device.QuaternaryVariableAssignments = ToEnum(data[3]);
            }
            // Any non-empty request counts as success, however many slots it covered.
            return data.Length != 0;
        }

        private Enum ToEnum(byte value)
        {
            // Enum.ToObject does not check that the byte is a defined DeviceVariableCodes member,
            // so any value from 0 to 255 is stored.
            return (Enum)Enum.ToObject(typeof(DeviceVariableCodes), value);
        }
    }
}
