// Stands in for Android.Graphics.Paint: how a canvas draws (colour, stroke, text size and alignment).
// Text is measured from the text size: each character about 0.55 of it wide, one text size high.
namespace Android.Graphics
{
	public class Paint
	{
		public enum Style
		{
			Fill,
			Stroke,
			FillAndStroke
		}

		public enum Align
		{
			Left,
			Center,
			Right
		}

		Style style = Style.Fill;

		public Color Color { get; set; } = Color.Black;
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; } = 12;
		public bool FakeBoldText { get; set; }
		public Align TextAlign { get; set; } = Align.Left;
		public PathEffect PathEffect { get; private set; }

		public void SetStyle(Style value)
		{
			style = value;
		}

		public PathEffect SetPathEffect(PathEffect effect)
		{
			PathEffect = effect;
			return effect;
		}

		public float MeasureText(string text)
		{
			return text == null ? 0 : text.Length * TextSize * 0.55f;
		}

		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			bounds.Left = 0;
			bounds.Right = (int)System.Math.Ceiling(MeasureText(text.Substring(start, end - start)));
			bounds.Top = -(int)System.Math.Ceiling(TextSize * 0.75f);
			bounds.Bottom = (int)System.Math.Ceiling(TextSize * 0.25f);
		}
	}
}
