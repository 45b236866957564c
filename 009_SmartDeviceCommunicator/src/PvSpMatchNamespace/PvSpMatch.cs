using System;

using Android.Content;
using Android.Graphics;
using Android.Views;

namespace PvSpMatchNamespace
{
	/// <summary>
	/// Two bars on one 0..100 % scale: the set point (SecondaryVariable) and the position
	/// (PrimaryVariable). With ManualSP_Enabled a touch on the scale moves a set point marker, and
	/// releasing it reports that set point through OnSpMouseUp.
	/// </summary>
	public class PvSpMatch : Android.Views.View
	{
		public delegate void OnSpMouseUpHandler(object sender, float SP);
		public event OnSpMouseUpHandler OnSpMouseUp;

		public float PrimaryVariable { get; set; }
		public float SecondaryVariable { get; set; }
		public bool ManualSP_Enabled { get; set; }

		// Margins of the scale in dip
		private const int MarginTop = 10;
		private const int MarginBottom = 20;
		private const int MarginLeft = 40;

		private bool Dragging;
		private float DragSP;

		private Paint ScalePaint = new Paint();
		private Paint SpPaint = new Paint();
		private Paint PvPaint = new Paint();
		private Paint MarkerPaint = new Paint();
		private Paint FontPaint = new Paint();

		public PvSpMatch(Context context)
			: base(context)
		{
			Touch += new EventHandler<TouchEventArgs>(PvSpMatch_Touch);

			ScalePaint.Color = Color.Gray;
			ScalePaint.StrokeWidth = 1;
			ScalePaint.SetStyle(Paint.Style.Stroke);
			SpPaint.Color = Color.Blue;
			SpPaint.SetStyle(Paint.Style.Fill);
			PvPaint.Color = Color.Green;
			PvPaint.SetStyle(Paint.Style.Fill);
			MarkerPaint.Color = Color.Red;
			MarkerPaint.StrokeWidth = 2;
			MarkerPaint.SetStyle(Paint.Style.Stroke);
			FontPaint.Color = Color.Black;
			FontPaint.TextSize = 10;
			FontPaint.TextAlign = Paint.Align.Right;
		}

		private float Density
		{
			get { return Context.Resources.DisplayMetrics.Density; }
		}

		private float ScaleHeight
		{
			get { return Height / Density - MarginTop - MarginBottom; }
		}

		/// <summary>
		/// Y in dip of a value in %, 100 % at the top of the scale.
		/// </summary>
		private float PercentToY(float percent)
		{
			return MarginTop + (100f - Clamp(percent)) / 100f * ScaleHeight;
		}

		/// <summary>
		/// The value in % at a touch's y in pixels.
		/// </summary>
		private float YToPercent(float y)
		{
			return Clamp(100f - (y / Density - MarginTop) * 100f / ScaleHeight);
		}

		private static float Clamp(float percent)
		{
			return Math.Max(0f, Math.Min(100f, percent));
		}

		protected override void OnDraw(Canvas canvas)
		{
			canvas.Scale(Density, Density);

			float width = Width / Density;
			float barWidth = (width - MarginLeft) / 5;
			float spLeft = MarginLeft + barWidth;
			float pvLeft = MarginLeft + 3 * barWidth;

			for (int p = 0; p <= 100; p += 10)
			{
				canvas.DrawLine(MarginLeft, PercentToY(p), width, PercentToY(p), ScalePaint);
				canvas.DrawText(p.ToString() + "%", MarginLeft - 4, PercentToY(p) + 4, FontPaint);
			}

			canvas.DrawRect(spLeft, PercentToY(SecondaryVariable), spLeft + barWidth, PercentToY(0), SpPaint);
			canvas.DrawRect(pvLeft, PercentToY(PrimaryVariable), pvLeft + barWidth, PercentToY(0), PvPaint);
			canvas.DrawText("SP", spLeft + barWidth, PercentToY(0) + 14, FontPaint);
			canvas.DrawText("PV", pvLeft + barWidth, PercentToY(0) + 14, FontPaint);

			if (ManualSP_Enabled && Dragging)
			{
				canvas.DrawLine(MarginLeft, PercentToY(DragSP), width, PercentToY(DragSP), MarkerPaint);
				canvas.DrawText(DragSP.ToString("0.0") + "%", width, PercentToY(DragSP) - 2, FontPaint);
			}
		}

		private void PvSpMatch_Touch(object sender, TouchEventArgs e)
		{
			if (!ManualSP_Enabled)
			{
				e.Handled = false;
				return;
			}

			switch (e.Event.Action)
			{
				case MotionEventActions.Down:
				case MotionEventActions.Move:
					// The drag belongs to the marker, not to the page's scrolling.
					if (Parent != null)
						Parent.RequestDisallowInterceptTouchEvent(true);
					Dragging = true;
					DragSP = YToPercent(e.Event.GetY());
					Invalidate();
					break;

				case MotionEventActions.Up:
					Dragging = false;
					DragSP = YToPercent(e.Event.GetY());
					if (OnSpMouseUp != null)
						OnSpMouseUp(this, DragSP);
					Invalidate();
					break;

				case MotionEventActions.Cancel:
					Dragging = false;
					Invalidate();
					break;
			}
		}
	}
}
