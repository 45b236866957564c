// Stands in for Android.Content.Res.Resources: the app's resources; the callers read only the
// display metrics.
using Android.Util;

namespace Android.Content.Res
{
	public class Resources
	{
		public static Resources System { get; } = new Resources();

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
	}
}
