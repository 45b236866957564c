// Stands in for Android.Graphics.Canvas: a surface that draws nothing. It keeps the scale and
// clip it is given and counts the drawing calls, so a view's OnDraw runs whole.
namespace Android.Graphics
{
	public class Canvas
	{
		public float ScaleX { get; private set; } = 1;
		public float ScaleY { get; private set; } = 1;
		public Rect Clip { get; private set; }
		public int DrawCalls { get; private set; }

		public void Scale(float sx, float sy)
		{
			ScaleX *= sx;
			ScaleY *= sy;
		}

		public bool ClipRect(Rect rect)
		{
			Clip = rect;
			return rect.Width() > 0 && rect.Height() > 0;
		}

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
		{
			DrawCalls++;
		}

		public void DrawRect(Rect rect, Paint paint)
		{
			DrawCalls++;
		}

		public void DrawRect(float left, float top, float right, float bottom, Paint paint)
		{
			DrawCalls++;
		}

		public void DrawText(string text, float x, float y, Paint paint)
		{
			DrawCalls++;
		}

		public void DrawPath(Path path, Paint paint)
		{
			DrawCalls++;
		}
	}
}
