// Stands in for Android.Views.View: a native view of a given size in pixels. Invalidate runs
// OnDraw on a canvas that draws nothing (again after the pass when OnDraw itself asks for
// another); PostInvalidate does that on the main thread, and Post runs any action there.
// Touch is the event for motion events (the console sends none).
using System;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public class View
	{
		readonly object drawLock = new object();
		bool drawing;
		bool drawAgain;

		public View(Context context)
		{
			Context = context;
			Width = context.Resources.DisplayMetrics.WidthPixels;
			Height = context.Resources.DisplayMetrics.HeightPixels / 3;
		}

		public Context Context { get; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public IViewParent Parent { get; set; }

		// Number of completed OnDraw passes.
		public int DrawCount { get; private set; }

		public event EventHandler<TouchEventArgs> Touch;

		// Sets the size as a layout pass does.
		public void Layout(int left, int top, int right, int bottom)
		{
			Width = right - left;
			Height = bottom - top;
			Invalidate();
		}

		public void Invalidate()
		{
			lock (drawLock)
			{
				if (drawing)
				{
					drawAgain = true;
					return;
				}
				drawing = true;
				try
				{
					do
					{
						drawAgain = false;
						OnDraw(new Canvas());
						DrawCount++;
					}
					while (drawAgain);
				}
				finally
				{
					drawing = false;
				}
			}
		}

		public void PostInvalidate()
		{
			MainThread.Post(Invalidate);
		}

		public bool Post(Action action)
		{
			MainThread.Post(action);
			return true;
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		// Hands a motion event to the Touch handlers, as the window does on a touch.
		public bool DispatchTouchEvent(MotionEvent e)
		{
			var args = new TouchEventArgs(true, e);
			Touch?.Invoke(this, args);
			return Touch != null && args.Handled;
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
	}
}
