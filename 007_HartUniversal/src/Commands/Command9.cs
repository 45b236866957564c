/*
 * Reads up to eight device variables together with their status. GetData sends one byte per
 * requested code. SetData expects one extended status byte, one 8-byte slot per requested code and
 * a 4-byte time stamp, and it builds a Slot for each code in request order. The enum type chosen
 * at construction is used for the variable code of every slot.
 */
using System;
using System.Linq;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command9 : HartCommand
    {
        private readonly Type _type;

        public Command9(Device device, params Enum[] requestedVariableCodes)
            : this(device, requestedVariableCodes.Length > 0
                ? requestedVariableCodes[0].GetType()
                : typeof (DeviceVariableCodes), requestedVariableCodes)
        {
        }

        public Command9(Device device, Type type, params Enum[] requestedVariableCodes)
            : base(9, device, "Read device variables with status")
        {
            if (requestedVariableCodes.Length > 8)
            {
                throw new ArgumentException(nameof(requestedVariableCodes));
            }

            _type = type;
            RequestedVariableCodes = requestedVariableCodes;
        }

        public Enum[] RequestedVariableCodes { get; }

        public ExtendedFieldDeviceStatusCodes ExtendedFieldDeviceStatus { get; private set; }

        public Slot[] Slots { get; private set; }

        public TimeSpan TimeStamp { get; private set; }

        public override byte[] GetData()
        {
            return RequestedVariableCodes.Select(Convert.ToByte).ToArray();
        }

        public override bool SetData(byte[] data)
        {
            // The length is one status byte, plus 8 bytes per code, plus 4 for the time stamp; for
            // example, three codes need 3*8+1+4 = 29 bytes.
            var expectedLength = RequestedVariableCodes.Length * 8 + 1 + 4;

            if (data.Length < expectedLength)
            {
                return false;
            }

            var index = 0;

            ExtendedFieldDeviceStatus = (ExtendedFieldDeviceStatusCodes) data[index++];

            // The lambda advances the shared index, so slots are read from offset 1 in steps of 8
            // and the time stamp lands right after the last slot. ToArray forces all of this to
            // run before index is read below.
            Slots =
                RequestedVariableCodes.Select(
                    _ =>
                    {
                        var result = GetSlot(data, index);
                        index += 8;
                        return result;
                    })
                    .ToArray();

            // The raw count is in 1/32 millisecond units, so 32000 becomes 1000 ms, which is one
            // second.
            TimeStamp = TimeSpan.FromMilliseconds(GetUInt32Value(data, index)/32.0);

            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 14:
                    return "Dynamic variables returned for Device Variables";

                case 30:
                    return "Command response truncated";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }

        private Slot GetSlot(byte[] data, int index)
        {
            // Each slot holds a code, a classification, the units, a 4-byte float and a status
            // byte. The length check in SetData already ensures that this never throws when called
            // from there.
            if (index + 8 > data.Length)
            {
                throw new ArgumentException("Too few bytes in data");
            }

            var result = new Slot
            {
                VariableCode = (Enum) Enum.ToObject(_type, data[index++]),
                VariableClassification = (DeviceVariableClassificationCodes) data[index++],
                Unit = (UnitCodes) data[index++],
                VariableValue = GetFloatValue(data, index),
                VariableStatus = (DeviceVariableStatus) data[index + 4]
            };
            return result;
        }

        public class Slot
        {
            #region Public Properties

            public Enum VariableCode { get; internal set; }

            public DeviceVariableClassificationCodes VariableClassification { get; set; }

            public UnitCodes Unit { get; set; }

            public float VariableValue { get; set; }

            public DeviceVariableStatus VariableStatus { get; set; }

            #endregion
        }
    }
}
