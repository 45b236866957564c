// Stands in for Android.App.Activity: a screen of the app; a Context. PerformCreate plays the
// OS's part in starting it: OnCreate, OnStart and OnResume, run on the main (UI) thread.
using Android.Content;
using Android.OS;
using StandIn.Screen;

namespace Android.App
{
	public class Activity : Context
	{
		public void PerformCreate(Bundle savedInstanceState)
		{
			UiThread.Current.Invoke(() =>
			{
				OnCreate(savedInstanceState);
				OnStart();
				OnResume();
			});
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnResume()
		{
		}

		// Ends the activity; the console run ends with it.
		public virtual void Finish()
		{
			IsFinishing = true;
			ConsoleScreen.Current?.Print("(the activity has finished)");
			ConsoleScreen.Current?.Finish();
		}

		public bool IsFinishing { get; private set; }
	}
}
