// Stands in for Android.Graphics.PathEffect and DashPathEffect: how a paint strokes lines
// (a plain PathEffect draws solid lines, a DashPathEffect dashes them by its intervals).
namespace Android.Graphics
{
	public class PathEffect
	{
	}

	public class DashPathEffect : PathEffect
	{
		public DashPathEffect(float[] intervals, float phase)
		{
			Intervals = intervals;
			Phase = phase;
		}

		public float[] Intervals { get; }
		public float Phase { get; }
	}
}
