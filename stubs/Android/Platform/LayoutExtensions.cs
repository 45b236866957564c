// Stands in for Xamarin.Forms.Platform.Android.LayoutExtensions and NativeViewWrapper: ToView
// embeds a native Android view in a Forms layout as a Forms view that holds it. The native view
// is drawn when the wrapper is shown and sized from the wrapper's requested size (dip).
using Xamarin.Forms;

namespace Xamarin.Forms.Platform.Android
{
	public static class LayoutExtensions
	{
		public static View ToView(this global::Android.Views.View view)
		{
			return new NativeViewWrapper(view);
		}
	}

	public class NativeViewWrapper : View, global::Android.Views.IViewParent
	{
		public NativeViewWrapper(global::Android.Views.View nativeView)
		{
			NativeView = nativeView;
			nativeView.Parent = this;
			PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == WidthRequestProperty.PropertyName || e.PropertyName == HeightRequestProperty.PropertyName)
					LayoutNativeView();
			};
		}

		public global::Android.Views.View NativeView { get; }

		// True while the native view asks its container not to take over touch gestures.
		public bool DisallowInterceptTouchEvent { get; private set; }

		public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
			DisallowInterceptTouchEvent = disallowIntercept;
		}

		// Sizes the native view from the requested size in dip (the screen's width, a third of its
		// height where none is requested) and draws it.
		public void LayoutNativeView()
		{
			var metrics = NativeView.Context.Resources.DisplayMetrics;
			int width = WidthRequest > 0 ? (int)(WidthRequest * metrics.Density) : metrics.WidthPixels;
			int height = HeightRequest > 0 ? (int)(HeightRequest * metrics.Density) : metrics.HeightPixels / 3;
			NativeView.Layout(0, 0, width, height);
		}
	}
}
