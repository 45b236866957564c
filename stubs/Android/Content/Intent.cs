// Stands in for Android.Content.Intent: an action with extras, as broadcast through Context.
using System.Collections.Generic;

namespace Android.Content
{
	public class Intent
	{
		readonly Dictionary<string, object> extras = new Dictionary<string, object>();

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public string Action { get; set; }

		/// <summary>
		/// Takes any object, where Android's Intent offers only typed PutExtra overloads.
		/// </summary>
		public Intent PutExtra(string name, object value)
		{
			extras[name] = value;
			return this;
		}

		public T GetParcelableExtra<T>(string name) where T : class
		{
			return extras.TryGetValue(name, out var v) ? v as T : null;
		}

		public int GetIntExtra(string name, int defaultValue)
		{
			return extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
		}

		public short GetShortExtra(string name, short defaultValue)
		{
			return extras.TryGetValue(name, out var v) && v is short s ? s : defaultValue;
		}

		public string GetStringExtra(string name)
		{
			return extras.TryGetValue(name, out var v) ? v as string : null;
		}
	}
}
