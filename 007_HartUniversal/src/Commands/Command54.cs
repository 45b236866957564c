/*
 * Requests information about one device variable and unpacks a fixed 28-byte reply into transducer
 * limits, damping, span, classification, family, acquisition period and a properties byte. The
 * requested code stays in RequestedDeviceVariableCode, and the echoed code goes to
 * DeviceVariableCode.
 */
using System;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command54 : HartCommand
    {
        public Command54(Device device, Enum variableCode)
            : base(54, device, $"Read device variable information (#{(byte) (DeviceVariableCodes) variableCode})")
        {
            RequestedDeviceVariableCode = variableCode;
        }

        public Enum RequestedDeviceVariableCode { get; }

        public Enum DeviceVariableCode { get; private set; }

        public uint DeviceVariableTransducerSerialNumber { get; private set; }

        public UnitCodes DeviceVariableLimitsMinimumSpanUnitsCode { get; private set; }
        public float DeviceVariableUpperTransducerLimit { get; private set; }

        public float DeviceVariableLowerTransducerLimit { get; private set; }

        public float DeviceVariableDampingValue { get; private set; }

        public float DeviceVariableMinimumSpan { get; private set; }

        public DeviceVariableClassificationCodes DeviceVariableClassification { get; private set; }

        public DeviceVariableFamilyCodes DeviceVariableFamily { get; private set; }

        public uint AcquisitionPeriod { get; private set; }

        public byte DeviceVariableProperties { get; private set; }

        public override byte[] GetData()
        {
            return new[] {Convert.ToByte(RequestedDeviceVariableCode)};
        }

        public override bool SetData(byte[] data)
        {
            // The last field sits at offset 27, so 28 bytes is the smallest payload that can be
            // read; a shorter reply leaves every property at its previous value.
            if (data.Length < 28)
            {
                return false;
            }

            DeviceVariableCode = (Enum) Enum.ToObject(RequestedDeviceVariableCode.GetType(), data[0]);
            // The serial number fills offsets 1 to 3, which is why the units byte follows at 4.
            DeviceVariableTransducerSerialNumber = Get24BitUInt(data, 1);
            DeviceVariableLimitsMinimumSpanUnitsCode = (UnitCodes) data[4];
            // Four 4-byte floats follow back to back at offsets 5, 9, 13 and 17 and end at offset
            // 20.
            DeviceVariableUpperTransducerLimit = GetFloatValue(data, 5);
            DeviceVariableLowerTransducerLimit = GetFloatValue(data, 9);
            DeviceVariableDampingValue = GetFloatValue(data, 13);
            DeviceVariableMinimumSpan = GetFloatValue(data, 17);
            DeviceVariableClassification = (DeviceVariableClassificationCodes) data[21];
            DeviceVariableFamily = (DeviceVariableFamilyCodes) data[22];
            // Offsets 23 to 26 hold the acquisition period, which leaves offset 27 for the
            // properties byte.
            AcquisitionPeriod = GetUInt32Value(data, 23);
            DeviceVariableProperties = data[27];
            return true;
        }
    }
}
