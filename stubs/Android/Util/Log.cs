// Stands in for Android.Util.Log: the system log (logcat), here printed on the standard error
// stream in logcat's brief form "E/tag: message".
using System;

namespace Android.Util
{
	public static class Log
	{
		public static int Error(string tag, string msg)
		{
			var line = "E/" + tag + ": " + msg;
			Console.Error.WriteLine(line);
			return line.Length;
		}
	}
}
