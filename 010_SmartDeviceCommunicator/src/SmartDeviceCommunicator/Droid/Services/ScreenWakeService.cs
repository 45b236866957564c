using Android.Content;
using Android.OS;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;
using Application = Android.App.Application;

[assembly: Dependency(typeof(SmartDeviceCommunicator.Droid.Services.ScreenWakeService))]

namespace SmartDeviceCommunicator.Droid.Services
{
    /// <summary>
    /// Keeps the screen on while a page polls the device: "auto sleep off" holds a wake lock
    /// (dim, or bright for the Bright pair) and "auto sleep on" releases it. The locks are not
    /// reference counted, so a page's Off/On pair needs no counting, and they may be taken and
    /// released from any thread.
    /// </summary>
    public class ScreenWakeService : IScreenWake
    {
        private readonly PowerManager.WakeLock _dimLock;
        private readonly PowerManager.WakeLock _brightLock;

        public ScreenWakeService()
        {
            var powerManager = (PowerManager)Application.Context.GetSystemService(Context.PowerService);

            _dimLock = powerManager.NewWakeLock(WakeLockFlags.ScreenDim, "SmartDeviceCommunicator:dim");
            _dimLock.SetReferenceCounted(false);
            _brightLock = powerManager.NewWakeLock(WakeLockFlags.ScreenBright, "SmartDeviceCommunicator:bright");
            _brightLock.SetReferenceCounted(false);
        }

        public void ActivateAutoSleepModeOff()
        {
            _dimLock.Acquire();
        }

        public void ActivateAutoSleepModeOn()
        {
            _dimLock.Release();
        }

        public void ActivateAutoSleepBrightModeOff()
        {
            _brightLock.Acquire();
        }

        public void ActivateAutoSleepBrightModeOn()
        {
            _brightLock.Release();
        }
    }
}
