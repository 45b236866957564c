using Hart.Universal;
using System;

namespace Hart.MpcSpecific.Commands
{
    /// <summary>
    /// Represents HART command #243
    /// </summary>
    public class Command243 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command243"/> class.
        /// </summary>
        /// <param name="device">Object for device instance</param>
        public Command243(Device device) : base(243, device, "Read start point rad")
        {
        }

        /// <summary>
        /// Holds the float from the last successful reply and stays 0 until one arrives.
        /// </summary>
        public Single StartPointRad { get; private set; }

        /// <summary>
        /// Parses the response and sets all the values of fields accordingly
        /// </summary>
        /// <returns>
        /// 	<c>true</c> If data was parsed, and all the values were extracted properly; otherwise <c>false</c>
        /// </returns>
        public override Boolean SetData(Byte[] data)
        {
            // A reply shorter than 4 bytes is rejected. Bytes after the first four are ignored.
            if (data.Length < 4)
            {
                return false;
            }

            // Uses the same float decoding as Command242, so the value written there reads back
            // here unchanged.
            StartPointRad = GetFloatValue(data, 0);
            return true;
        }
    }
}
