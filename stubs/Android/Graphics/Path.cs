// Stands in for Android.Graphics.Path: a figure of line segments, kept as its points.
using System.Collections.Generic;

namespace Android.Graphics
{
	public class Path
	{
		public List<PointF> Points { get; } = new List<PointF>();

		public void MoveTo(float x, float y)
		{
			Points.Clear();
			Points.Add(new PointF(x, y));
		}

		public void LineTo(float x, float y)
		{
			Points.Add(new PointF(x, y));
		}

		public struct PointF
		{
			public PointF(float x, float y)
			{
				X = x;
				Y = y;
			}

			public float X;
			public float Y;
		}
	}
}
