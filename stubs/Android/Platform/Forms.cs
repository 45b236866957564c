// Stands in for Xamarin.Forms.Forms of Xamarin.Forms' Android platform: Init starts the
// platform Forms runs on, here the console (StandIn.Screen): platform services on the UI thread,
// device info, the properties store and the system resources.
using Android.Content;
using Android.OS;
using StandIn.Screen;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		// The activity Forms was initialised with.
		public static Context Context { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			MainThread.Context = UiThread.Current;
			Device.PlatformServices = new ConsolePlatformServices();
			Device.Info = new ConsoleDeviceInfo(activity.Resources.DisplayMetrics);
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<IDeserializer, PropertiesStore>();
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
			IsInitialized = true;
		}
	}
}
