namespace Hart.Universal.Commands
{
    /// <summary>
    /// Set lower range value (push ZERO button).
    /// </summary>
    public class Command37 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command37"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        public Command37(Device device)
            : base(37, device, "Set lower range value (push ZERO button).")
        {
        }

        /// <summary>
        /// For command 37, code 14 is a warning about the upper range value, unlike the span
        /// message command 36 gives for the same code.
        /// </summary>
        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 9:
                    return "Applied process too high";
                case 10:
                    return "Applied process too low";
                case 14:
                    return "Warning: new lower range pushed upper range value over sensor limit.";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
