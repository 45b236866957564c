// Stands in for Android.Util.DisplayMetrics: the screen's size and density; here a phone
// screen of 1080 x 1920 pixels at density 3 (360 x 640 dip).
namespace Android.Util
{
	public class DisplayMetrics
	{
		public float Density { get; set; } = 3;
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 1920;
	}
}
