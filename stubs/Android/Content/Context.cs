// Stands in for Android.Content.Context: the app's context, here holding the broadcast receivers
// registered on it (one list for the process, as Android's broadcasts reach receivers of any context)
// and delivering broadcasts to them on the main (UI) thread.
using System.Collections.Generic;
using Android.Content.Res;

namespace Android.Content
{
	public class Context
	{
		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

		public virtual Resources Resources => Resources.System;

		public const string PowerService = "power";

		static readonly Android.OS.PowerManager powerManager = new Android.OS.PowerManager();

		// The system services asked for by name (only the power manager here).
		public virtual object GetSystemService(string name)
		{
			return name == PowerService ? powerManager : null;
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers)
				receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
			return null;
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (receivers)
				receivers.RemoveAll(r => r.Key == receiver);
		}

		// Delivers the intent to every receiver whose filter names its action, on the main thread
		// (queued there, as Android does), or at once when no main thread runs.
		public virtual void SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> targets = new List<BroadcastReceiver>();
			lock (receivers)
				foreach (var r in receivers)
					if (r.Value.HasAction(intent.Action))
						targets.Add(r.Key);
			foreach (var receiver in targets)
				MainThread.Post(() =>
				{
					bool stillRegistered;
					lock (receivers)
						stillRegistered = receivers.Exists(r => r.Key == receiver);
					if (stillRegistered)
						receiver.OnReceive(this, intent);
				});
		}
	}
}
