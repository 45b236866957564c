namespace Hart.Universal.Commands
{
    /// <summary>
    /// Set upper range value (push SPAN button).
    /// </summary>
    public class Command36 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command36"/> class.
        /// </summary>
        /// <param name="device">Current device.</param>
        public Command36(Device device)
            : base(36, device, "Set upper range value (push SPAN button).")
        {
        }

        /// <summary>
        /// These are the response codes specific to command 36; any other code falls through to the
        /// common descriptions.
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
                    return "Span too small";
                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
