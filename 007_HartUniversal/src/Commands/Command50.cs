namespace Hart.Universal.Commands
{
    using System;
    using Tables;

    /// <summary>
    /// Read dynamic variable assignments
    /// </summary>
    public class Command50 : HartCommand
    {
        /// <summary>
        /// Every assignment byte in the reply is converted to this enum type.
        /// </summary>
        private readonly Type _type;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command50"/> class. 
        /// </summary>
        /// <param name="device">Device to get its dynamic variable assignments.</param>
        public Command50(Device device)
            : this(device, typeof(DeviceVariableCodes))
        {
        }

        /// <summary>
        /// Gets primary variable device variable code.
        /// </summary>
        public Enum PrimaryVariable { get; private set; } = DeviceVariableCodes.NotUsed;

        /// <summary>
        /// Gets Secondary variable device variable code.
        /// </summary>
        public Enum SecondaryVariable { get; private set; } = DeviceVariableCodes.NotUsed;

        /// <summary>
        /// Gets tertiary variable device variable code.
        /// </summary>
        public Enum TertiaryVariable { get; private set; } = DeviceVariableCodes.NotUsed;

        /// <summary>
        /// Gets quaternary variable device variable code.
        /// </summary>
        public Enum QuaternaryVariable { get; private set; } = DeviceVariableCodes.NotUsed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command50"/> class. 
        /// </summary>
        /// <param name="device">Device to get its dynamic variable assignments.</param>
        /// <param name="type">Enum type.</param>
        public Command50(Device device, Type type)
            : base(50, device, "Read dynamic variable assignments")
        {
            // The type must be an enum type, or Enum.ToObject throws when the reply is parsed.
            this._type = type;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Four bytes are read, one per dynamic variable: primary, secondary, tertiary and
            // quaternary.
            if (data.Length < 4)
            {
                return false;
            }

            // Until a valid reply arrives, each property keeps DeviceVariableCodes.NotUsed, even
            // when a different enum type was given.
            PrimaryVariable = this.ToEnum(data[0]);
            SecondaryVariable = this.ToEnum(data[1]);
            TertiaryVariable = this.ToEnum(data[2]);
            QuaternaryVariable = this.ToEnum(data[3]);

            return true;
        }

        private Enum ToEnum(byte value)
        {
            // Values outside the enum's named members still convert and come back as unnamed
            // values.
            return (Enum)Enum.ToObject(this._type, value);
        }
    }
}
