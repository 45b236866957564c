/*
 * Reads the classifications of the four dynamic variables. A reply of at least four bytes is cast
 * byte by byte into the four properties in primary, secondary, tertiary, quaternary order.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command8 : HartCommand
    {
        public Command8(Device device)
            : base(8, device, "Read dynamic variable classifications")
        {
        }

        public DeviceVariableClassificationCodes PrimaryVariableClassification { get; private set; }

        public DeviceVariableClassificationCodes SecondaryVariableClassification { get; private set; }

        public DeviceVariableClassificationCodes TertiaryVariableClassification { get; private set; }

        public DeviceVariableClassificationCodes QuaternaryVariableClassification { get; private set; }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 4)
            {
                return false;
            }

            // DeviceVariableClassificationCodes names only 0, 64 and 65, so any other byte becomes
            // an unnamed value rather than an error.
            PrimaryVariableClassification = (DeviceVariableClassificationCodes) data[0];
            SecondaryVariableClassification = (DeviceVariableClassificationCodes)data[1];
            TertiaryVariableClassification = (DeviceVariableClassificationCodes)data[2];
            QuaternaryVariableClassification = (DeviceVariableClassificationCodes) data[3];
            return true;
        }
    }
}
