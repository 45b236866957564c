// Stands in for Android.Views.IViewParent: the container of a view, which may take over touch
// gestures (scrolling) unless asked not to.
namespace Android.Views
{
	public interface IViewParent
	{
		void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
	}
}
