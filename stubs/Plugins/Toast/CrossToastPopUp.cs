// Stands in for Plugin.Toast's CrossToastPopUp: a toast is a short message over the screen; here it
// is printed on the console.
using System;
using Plugin.Toast.Abstractions;

namespace Plugin.Toast
{
	public static class CrossToastPopUp
	{
		public static ToastPopUp Current { get; } = new ToastPopUp();
	}

	public class ToastPopUp
	{
		public void ShowToastMessage(string message, ToastLength length)
		{
			Console.WriteLine("[toast] " + message);
		}
	}
}
