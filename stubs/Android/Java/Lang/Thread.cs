// Stands in for Java.Lang.Thread: a thread running an action, over System.Threading.Thread
// (a background thread, as Android's threads end with the app's process).
using System;

namespace Java.Lang
{
	public class Thread
	{
		readonly System.Threading.Thread thread;

		public Thread(Action runnable)
		{
			thread = new System.Threading.Thread(() => runnable()) { IsBackground = true };
		}

		public string Name
		{
			get { return thread.Name; }
			set { thread.Name = value; }
		}

		public void Start()
		{
			thread.Start();
		}

		public static void Sleep(long millis)
		{
			System.Threading.Thread.Sleep((int)millis);
		}
	}
}
