/*
 * Exception type derived directly from Exception that carries only a message.
 */
using System;

namespace SmartDeviceCommunicator.Domain
{
    public class ConnectionNotOpenException : Exception
    {
        public ConnectionNotOpenException(string message) : base(message)
        {
        }
    }
}
