// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity hosting a
// Forms application. LoadApplication shows it on the console screen; starting the activity
// starts the application.
using Android.OS;
using StandIn.Screen;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : global::Android.App.Activity
	{
		Application application;

		// Layout resources of the tab bar and toolbar (the console draws its own).
		public static int TabLayoutResource { get; set; }
		public static int ToolbarResource { get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		protected void LoadApplication(Application application)
		{
			this.application = application;
			ConsoleScreen.Load(this, application);
		}

		protected override void OnStart()
		{
			base.OnStart();
			application?.SendStart();
		}
	}
}
