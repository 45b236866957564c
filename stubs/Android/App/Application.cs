// Stands in for Android.App.Application: the process's application context.
using Android.Content;

namespace Android.App
{
	public class Application : Context
	{
		public static Context Context { get; } = new Application();
	}
}
