// Stands in for Plugin.Toast.Abstractions.ToastLength: how long a toast stays on the screen.
namespace Plugin.Toast.Abstractions
{
	public enum ToastLength
	{
		Short
	}
}
