// Stands in for Android's main looper: work posted here runs on the UI thread of the console
// platform (Xamarin.Forms.Platform.Console) once Forms.Init has started it; before that, at once.
using System;
using System.Threading;

namespace Android.Content
{
	public static class MainThread
	{
		public static SynchronizationContext Context { get; set; }

		public static void Post(Action action)
		{
			var context = Context;
			if (context == null)
				action();
			else
				context.Post(_ => action(), null);
		}
	}
}
