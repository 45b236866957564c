// Stands in for Android.Runtime.ResourceIdManager: the resource designer asks it to update its ids
// from referenced libraries; here the designer's own ids are the final ones.
namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}
