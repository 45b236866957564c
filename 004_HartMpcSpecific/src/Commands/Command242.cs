using Hart.Universal;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Represents HART command #242
    /// </summary>
    public class Command242 : HartCommand
    {
        /// <summary>
        /// Sent as a 4-byte float. StartPointRad holds the device's reply, not this value.
        /// </summary>
        private readonly Single _newPoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="Command242"/> class.
        /// </summary>
        /// <param name="device">Object for device instance</param>
        public Command242(Device device, Single newPoint) : base(242, device, "Write start point rad")
        {
            _newPoint = newPoint;
        }

        public Single StartPointRad { get; private set; }

        public override Byte[] GetData()
        {
            // The request is exactly one float at offset 0.
            var data = new Byte[4];
            SetFloatValue(_newPoint, data, 0);
            return data;
        }

        public override Boolean SetData(Byte[] data)
        {
            // Fewer than 4 bytes returns false and leaves StartPointRad at its previous value.
            if (data.Length < 4)
            {
                return false;
            }

            // The value is read from offset 0 in the same float format SetFloatValue writes.
            StartPointRad = GetFloatValue(data, 0);
            return true;
        }
    }
}
