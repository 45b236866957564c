namespace SmartDeviceCommunicator.Domain
{
    /// <summary>
    /// Order gives implicit values 0 through 3; reordering changes any stored or compared integer.
    /// </summary>
    public enum ConnectionState
    {
        STATE_NONE,       // we're doing nothing
        STATE_LISTEN,     // now listening for incoming connections
        STATE_CONNECTING, // now initiating an outgoing connection
        STATE_CONNECTED   // now connected to a remote device
    }
}
