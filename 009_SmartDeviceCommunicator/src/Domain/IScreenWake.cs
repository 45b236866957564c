/*
 * Turns automatic screen sleep off or on, with a separate pair of calls for bright mode.
 */
namespace SmartDeviceCommunicator.Domain
{
	public interface IScreenWake
	{
		void ActivateAutoSleepModeOff();
		void ActivateAutoSleepModeOn();
        void ActivateAutoSleepBrightModeOff();
        void ActivateAutoSleepBrightModeOn();
    }
}
