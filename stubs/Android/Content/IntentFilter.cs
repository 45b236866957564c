// Stands in for Android.Content.IntentFilter: the actions a broadcast receiver is registered for.
using System.Collections.Generic;

namespace Android.Content
{
	public class IntentFilter
	{
		readonly List<string> actions = new List<string>();

		public IntentFilter()
		{
		}

		public IntentFilter(string action)
		{
			AddAction(action);
		}

		public void AddAction(string action)
		{
			actions.Add(action);
		}

		public bool HasAction(string action)
		{
			return actions.Contains(action);
		}
	}
}
