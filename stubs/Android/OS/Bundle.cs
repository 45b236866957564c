// Stands in for Android.OS.Bundle: the saved state handed to an activity's OnCreate (none here).
namespace Android.OS
{
	public class Bundle
	{
	}
}
