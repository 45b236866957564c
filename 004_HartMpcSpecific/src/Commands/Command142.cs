/*
 * Reads the same four configuration bytes that the write command sends. There is no GetData
 * override, so the request data comes from the base class.
 */
using System;
using Hart.Universal.Extensions;
using Hart.Universal;

namespace Hart.MpcSpecific.Commands
{
    public class Command142 : HartCommand
    {
        public Command142(Device device
            ) : base(142, device,
            "Read analog input function block configuration")
        {
        }

        public Byte Aifb0 { get; private set; }

        public Byte Aifb1 { get; private set; }

        public Byte Filtration { get; private set; }

        public Byte Alarms { get; private set; }

        public override Boolean SetData(Byte[] data)
        {
            // A reply under four bytes returns false and leaves all four properties as they were.
            if (data.Length < 4)
            {
                return false;
            }

            Aifb0 = data[0];
            Aifb1 = data[1];
            Filtration = data[2];
            Alarms = data[3];
            return true;
        }
    }
}
