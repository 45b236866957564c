/*
 * Builds the payload that assigns up to four device variable codes to the dynamic variable slots,
 * and reads back the four codes a reply carries. The constructor fixes the enum type that is used
 * to turn reply bytes back into codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command51 : HartCommand
    {
        /// <summary>
        /// Enum type that ToEnum passes to Enum.ToObject for every reply byte, so all four parsed
        /// codes share one type.
        /// </summary>
        private readonly Type _type;

        public Command51(Device device, params Enum[] codes)
            : this(device, codes.Length > 0 ? codes[0].GetType() : typeof (DeviceVariableCodes), codes)
        {
        }

        public Command51(Device device, Type type, params Enum[] codes)
            : base(51, device, "Write dynamic variable assignments")
        {
            if (codes == null)
            {
                throw new ArgumentNullException(nameof(codes));
            }

            if (codes.Length > 4)
            {
                throw new ArgumentException("codes.Length");
            }

            _type = type;
            Codes = codes;
        }

        public IReadOnlyList<Enum> Codes { get; }

        public Enum PrimaryVariable { get; private set; }

        public Enum SecondaryVariable { get; private set; }

        public Enum TertiaryVariable { get; private set; }

        public Enum QuaternaryVariable { get; private set; }

        public override byte[] GetData()
        {
            // Writes one byte per code in order, so fewer than four codes give a shorter payload;
            // Convert.ToByte throws OverflowException for a code value above 255.
            return Codes.Select(Convert.ToByte).ToArray();
        }

        public override bool SetData(byte[] data)
        {
            // A reply must fill all four slots even when fewer codes were sent; extra bytes are
            // ignored.
            if (data.Length < 4)
            {
                return false;
            }

            PrimaryVariable = ToEnum(data[0]);
            SecondaryVariable = ToEnum(data[1]);
            TertiaryVariable = ToEnum(data[2]);
            QuaternaryVariable = ToEnum(data[3]);
            return true;
        }

        private Enum ToEnum(byte value)
        {
            return (Enum) Enum.ToObject(_type, value);
        }
    }
}
