namespace Hart.Universal.Commands
{
    using Tables;

    /// <summary>
    /// Read dynamic variable current
    /// </summary>
    public class Command3 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command3"/> class.
        /// </summary>
        /// <param name="device">Device to get its loop current and dynamic variables.</param>
        public Command3(Device device)
            : base(3, device, "Read PV current and dynamic variables")
        {
        }

        /// <summary>
        /// Gets the primary variable loop current.
        /// </summary>
        public float Current { get; private set; }

        /// <summary>
        /// Gets the unit code for the primary variable.
        /// </summary>
        public UnitCodes PvUnit { get; private set; }

        /// <summary>
        /// Gets the value at the time of the request for the primary variable.
        /// </summary>
        public float Pv { get; private set; }

        /// <summary>
        /// Gets the unit code for the secondary variable.
        /// </summary>
        public UnitCodes SvUnit { get; private set; }

        /// <summary>
        /// Gets the value at the time of the request for the secondary variable.
        /// </summary>
        public float Sv { get; private set; }

        /// <summary>
        /// Gets the unit code for the tertiary variable.
        /// </summary>
        public UnitCodes TvUnit { get; private set; }

        /// <summary>
        /// Gets the value at the time of the request for the tertiary variable.
        /// </summary>
        public float Tv { get; private set; }

        /// <summary>
        /// Gets the unit code for the quaternary variable.
        /// </summary>
        public UnitCodes FvUnit { get; private set; }

        /// <summary>
        /// Gets the value at the time of the request for the quaternary variable.
        /// </summary>
        public float Fv { get; private set; }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // Only the current and the primary variable are required, which takes 9 bytes. The
            // other variables are read only if the reply is long enough to hold them.
            if (data.Length < 9)
            {
                return false;
            }

            this.Current = GetFloatValue(data, 0);
            this.PvUnit = (UnitCodes)data[4];
            this.Pv = GetFloatValue(data, 5);
            // Each extra variable is 5 bytes: a unit code and a float. So the reply lengths are
            // 14, 19 and 24 bytes for two, three and four variables.
            if (data.Length < 14)
            {
                // Variables the reply does not include keep their earlier or default values; they
                // are not cleared.
                return true;
            }

            this.SvUnit = (UnitCodes)data[9];
            this.Sv = GetFloatValue(data, 10);
            if (data.Length < 19)
            {
                return true;
            }

            this.TvUnit = (UnitCodes)data[14];
            this.Tv = GetFloatValue(data, 15);
            if (data.Length < 24)
            {
                return true;
            }

            this.FvUnit = (UnitCodes)data[19];
            this.Fv = GetFloatValue(data, 20);
            return true;
        }
    }
}
