namespace Hart.Universal.Commands
{
    using Tables;

    /// <summary>
    /// Write transfer function.
    /// </summary>
    public class Command47 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command47"/> class. 
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="functionCodes">Transfer function code.</param>
        public Command47(Device device, TransferFunctionCodes functionCodes) : base(47, device, "Write transfer function")
        {
            // The property is public and settable, so a change made before GetData alters the
            // request.
            FunctionCodes = functionCodes;
        }

        /// <summary>
        /// Gets current device transfer function mode
        /// </summary>
        public TransferFunctionCodes FunctionCodes { get; set; }

        /// <summary>
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            return new[] { (byte)FunctionCodes };
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }
            // The device's echo overwrites the requested code, and only the first byte is read.
            FunctionCodes = (TransferFunctionCodes)data[0];
            return true;
        }
    }
}
