// Stands in for Android.Graphics.Color: an ARGB colour with the named colours the charts use.
namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public Color(int r, int g, int b, int a)
		{
			A = (byte)a;
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
		}

		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }

		public int ToArgb()
		{
			return (A << 24) | (R << 16) | (G << 8) | B;
		}

		public static Color Argb(int alpha, int red, int green, int blue)
		{
			return new Color(red, green, blue, alpha);
		}

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color(red, green, blue);
		}

		public static Color Black => new Color(0, 0, 0);
		public static Color Blue => new Color(0, 0, 255);
		public static Color DarkBlue => new Color(0, 0, 139);
		public static Color DarkGray => new Color(169, 169, 169);
		public static Color DarkRed => new Color(139, 0, 0);
		public static Color Gray => new Color(128, 128, 128);
		public static Color Green => new Color(0, 128, 0);
		public static Color Ivory => new Color(255, 255, 240);
		public static Color LightCyan => new Color(224, 255, 255);
		public static Color LightGray => new Color(211, 211, 211);
		public static Color Red => new Color(255, 0, 0);
		public static Color Transparent => new Color(0, 0, 0, 0);

		public override string ToString()
		{
			return "#" + ToArgb().ToString("X8");
		}
	}
}
