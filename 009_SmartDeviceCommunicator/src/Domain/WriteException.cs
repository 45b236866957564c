/*
 * Exception type derived from InvalidOperationException, so handlers for that base type also catch
 * it; it can wrap an inner exception.
 */
using System;

namespace SmartDeviceCommunicator.Domain
{
    public class WriteException : InvalidOperationException
    {
        public WriteException(string message) : base(message)
        {
        }

        public WriteException(string message, Exception innerexception) : base(message, innerexception)
        {
        }
    }
}
