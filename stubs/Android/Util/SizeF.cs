// Stands in for Android.Util.SizeF: a width and height in floats.
namespace Android.Util
{
	public class SizeF
	{
		public SizeF(float width, float height)
		{
			Width = width;
			Height = height;
		}

		public float Width { get; }
		public float Height { get; }
	}
}
