namespace Hart.Universal.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Tables;

    /// <summary>
    /// Read device variables
    /// </summary>
    public class Command33 : HartCommand
    {
        private readonly Enum[] _codes;

        private Slot[] _slots;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command33"/> class. 
        /// </summary>
        /// <param name="device">Device to read its device variables.</param>
        /// <param name="codes">Codes to select device variables.</param>
        public Command33(Device device, params Enum[] codes)
            : base(33, device, "Read Device Variables")
        {
            if (codes == null)
            {
                throw new ArgumentNullException(nameof(codes));
            }

            // At most four variable codes can be requested; an empty array is accepted.
            if (codes.Length > 4)
            {
                throw new ArgumentException("slots.Length");
            }

            this._codes = codes;
        }

        /// <summary>
        /// Gets the slots received in response.
        /// </summary>
        public IReadOnlyList<Slot> Slots => _slots;

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            // Each code is sent as a single byte, so its underlying value must fit in 0 to 255.
            return _codes.Select(Convert.ToByte).ToArray();
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Each slot is 6 bytes: a variable code, a unit code and a 4-byte float. An empty
            // reply gives zero slots.
            if (data.Length % 6 != 0)
            {
                return false;
            }

            var count = data.Length / 6;
            this._slots = new Slot[count];
            var index = 0;
            for (var i = 0; i < count; i++)
            {
                // The code's enum type is taken from the request at the same position, so a reply
                // with more slots than were requested makes _codes[i] throw IndexOutOfRange.
                _slots[i] = new Slot()
                {
                    VariableCode = (Enum)Enum.ToObject(this._codes[i].GetType(), data[index++]),
                    Unit = (UnitCodes)data[index++],
                    Value = GetFloatValue(data, index)
                };
                index += 4;
            }

            return true;
        }

        /// <summary>
        /// Defines able to contain slot.
        /// </summary>
        public class Slot
        {
            /// <summary>
            /// Gets the variable code.
            /// </summary>
            public Enum VariableCode { get; internal set; }

            /// <summary>
            /// Gets the unit code.
            /// </summary>
            public UnitCodes Unit { get; internal set; }

            /// <summary>
            /// Gets the device value.
            /// </summary>
            public float Value { get; internal set; }
        }
    }
}
