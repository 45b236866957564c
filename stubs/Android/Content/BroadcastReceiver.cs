// Stands in for Android.Content.BroadcastReceiver: a receiver of broadcasts sent through Context.
namespace Android.Content
{
	public abstract class BroadcastReceiver
	{
		public abstract void OnReceive(Context context, Intent intent);
	}
}
