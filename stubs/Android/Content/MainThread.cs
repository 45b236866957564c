// Stand-in for Android's main looper, part of the host stand-ins: work posted here (broadcasts,
// View.PostInvalidate) runs on the console platform's UI thread (StandIn.Screen.UiThread) once
// Forms.Init has set Context; before that, at once.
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
