namespace Hart.Universal.Commands
{
    /// <summary>
    /// Perform device master reset
    /// </summary>
    public class Command42 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command42"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        public Command42(Device device)
            : base(42, device, "Perform master reset")
        {
        }
    }
}
