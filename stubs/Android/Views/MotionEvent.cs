// Stands in for Android.Views.MotionEvent and MotionEventActions: a touch with its pointers'
// positions in pixels.
namespace Android.Views
{
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		PointerDown = 5,
		PointerUp = 6
	}

	public class MotionEvent
	{
		readonly float[] xs;
		readonly float[] ys;

		public MotionEvent(MotionEventActions action, float[] xs, float[] ys)
		{
			Action = action;
			this.xs = xs;
			this.ys = ys;
		}

		/// <summary>
		/// Holds the action as passed, without the pointer-index bits Android adds on PointerDown
		/// and PointerUp.
		/// </summary>
		public MotionEventActions Action { get; }
		public int PointerCount => xs.Length;

		public float GetX()
		{
			return xs[0];
		}

		public float GetY()
		{
			return ys[0];
		}

		public float GetX(int pointerIndex)
		{
			return xs[pointerIndex];
		}

		public float GetY(int pointerIndex)
		{
			return ys[pointerIndex];
		}
	}
}
