namespace Hart.Universal.Commands
{
    using Tables;

    /// <summary>
    /// Read primary variable
    /// </summary>
    public class Command1 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command1"/> class. 
        /// </summary>
        /// <param name="device">Device to get its primary variable.</param>
        public Command1(Device device)
            : base(1, device, "Read primary variable")
        {
        }

        /// <summary>
        /// Gets the primary variable.
        /// </summary>
        public float Pv { get; private set; }

        /// <summary>
        /// Gets the primary variable unit code.
        /// </summary>
        public UnitCodes Units { get; private set; }

        /// <summary>
        /// The unit code comes first, followed by a 4-byte float; a reply shorter than 5 bytes
        /// changes nothing.
        /// </summary>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 5)
            {
                return false;
            }

            this.Units = (UnitCodes)data[0];
            this.Pv = GetFloatValue(data, 1);

            return true;
        }
    }
}
