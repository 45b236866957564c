using Android.App;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;

[assembly: Dependency(typeof(SmartDeviceCommunicator.Droid.Services.CloseApplicationService))]

namespace SmartDeviceCommunicator.Droid.Services
{
    /// <summary>
    /// Closes the app by finishing the activity Forms runs in.
    /// </summary>
    public class CloseApplicationService : ICloseApplication
    {
        public void CloseApplication()
        {
            ((Activity)Forms.Context).Finish();
        }
    }
}
