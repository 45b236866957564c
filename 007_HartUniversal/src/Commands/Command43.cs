namespace Hart.Universal.Commands
{
    /// <summary>
    /// Set PV zero.
    /// </summary>
    public class Command43 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command43"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        public Command43(Device device)
            : base(43, device, "Set PV zero")
        {
        }
    }
}
