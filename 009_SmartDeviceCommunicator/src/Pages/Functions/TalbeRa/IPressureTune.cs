/*
 * Pressure tuning routine started and stopped by the caller, reporting success, failure, stopping
 * and PressAB_Updated changes through events.
 */
using System;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public interface IPressureTune
    {
        event EventHandler<EventArgs> TestOK;
        event EventHandler<EventArgs> TestFailure;
        event EventHandler<EventArgs> FunctionStopped;
        event EventHandler<PressAB_UpdatedArgs> PressAB_Updated;
        void Start();
        void Stop();
    }
}
