using Android.Util;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;

[assembly: Dependency(typeof(SmartDeviceCommunicator.Droid.Services.LogService))]

namespace SmartDeviceCommunicator.Droid.Services
{
    /// <summary>
    /// Error logging for shared code, written to the Android log.
    /// </summary>
    public class LogService : ILog
    {
        public void Error(string tag, string message)
        {
            Log.Error(tag, message);
        }
    }
}
