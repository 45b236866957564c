namespace Hart.Universal.Commands
{
    /// <summary>
    /// Read primary variable current and percent of range
    /// </summary>
    public class Command2 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command2"/> class. 
        /// </summary>
        /// <param name="device">Device to get its loop current and percent of range.</param>
        public Command2(Device device)
            : base(2, device, "Read PV current and percent of range")
        {
        }

        /// <summary>
        /// Gets the primary variable loop current.
        /// </summary>
        public float Current { get; private set; }

        /// <summary>
        /// Gets the value that primary variable represents in percent of the range of primary variable.
        /// </summary>
        public float PercentOfRange { get; private set; }

        /// <summary>
        /// The reply holds two 4-byte floats, the loop current then the percent of range; a reply
        /// shorter than 8 bytes changes nothing.
        /// </summary>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 8)
            {
                return false;
            }

            this.Current = GetFloatValue(data, 0);
            this.PercentOfRange = GetFloatValue(data, 4);

            return true;
        }
    }
}
