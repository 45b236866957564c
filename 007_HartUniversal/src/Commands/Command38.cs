namespace Hart.Universal.Commands
{
    /// <summary>
    /// Reset (clear) "configuration changed" flag
    /// </summary>
    public class Command38 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command38"/> class.
        /// </summary>
        /// <param name="device">Current device.</param>
        public Command38(Device device)
            : base(38, device, "Reset 'configuration changed' flag")
        {
        }
    }
}
