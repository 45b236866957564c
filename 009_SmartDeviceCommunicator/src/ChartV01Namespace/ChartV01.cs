/*
 * Draws a line chart as an Android view, working in density-independent units (dip). OnDraw scales
 * the canvas by the display density, draws the grid, the axis labels and an optional right scale,
 * and then raises OnDrawEvent. Each SeriesClass made through CreateSeries handles that event and
 * paints its line and point cursor on top. Three DataRangeStruct values hold the axis state:
 * DataRange keeps what callers set, DataRangeZoom keeps the range picked by a zoom gesture, and
 * DataRangeChart is the copy that drawing and cursor mapping read. Touches are converted to dip,
 * and a short background wait tells a double tap (reset zoom) from a held press (start a zoom
 * rectangle that two fingers stretch and release applies), while series follow one-finger moves
 * with their cursor.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Content.Res;
using Android.App;

using Android.Views;
using Android.Runtime;

namespace ChartV01Namespace
{
	/// <summary>
	/// Set ranges, intervals, FontSize and margins before the first draw. FontSize must be set
	/// before CreateSeries, because each series copies it once when built.
	/// </summary>
	public class ChartV01 : Android.Views.View
	{

		//----------------------------Ftended structures data-----------------
		struct DataRangeStruct
		{
			/// <summary>
			/// Axis bounds in data units: the Y pair belongs to the left scale and the RightY pair
			/// to the right one. The intervals below are the steps used by the grid and label loops
			/// in OnDraw.
			/// </summary>
			public float XMin;
			public float XMax;
			public float YMin;
			public float YMax;
			public float RightYMin;
			public float RightYMax;
			public float XScaleLinesInterval;	//interwał pomi³dzy liniami prowadzony z pionowych skal
			public float XScaleLabelInterval;	//interwał pomiędzy punktami zapisów na skali poziomej
			public float YScaleLinesInterval;	//interwał pomi³dzy liniami prowadzony z poziomych skali
			public float YScaleLabelInterval;		//interwał pomiêdzy punktami zapisów na lewej pionowej skali
			public float RightYScaleLabelInterval;	//interwał pomiêdzy punktami zapisów na prawej pionowej skali
		};

		/// <summary>
		/// One data point in chart units. When a series has ContinuityFlagRequired set, a false
		/// continuity on a point makes the segment leading into that point dashed.
		/// </summary>
		public struct SeriesDataStruct
		{
			public float X;
			public float Y;
			public bool continuity;
		};

		/// <summary>
		/// A data point converted to dip coordinates inside the control, built anew on every
		/// Series_Paint.
		/// </summary>
		public struct SeriesPointsData
		{
			public int X;
			public int Y;
			public bool continuity;
		};

		/// <summary>
		/// Label alignment, mapped to and from Paint.Align by PointCursorClass.LabelFormat: Far is
		/// right, Center is centre, Near is left.
		/// </summary>
		public enum StringFormat
		{
			Far,
			Center,
			Near
		}

		//vertical data range is left axis.

		//----------------------------Private section-----------------------------
		private int _fontSize;
		/// <summary>
		/// Tick count of the background wait in WaitForNextDownEventRun. Each tick is about 10 ms,
		/// and a count past 20 means the finger was held.
		/// </summary>
		private int TimeCounter;
		/// <summary>
		/// Set by the first Down and cleared either by a second Down or by the wait thread timing
		/// out; both the UI thread and the wait thread read and write it.
		/// </summary>
		private bool FirstClick = false;
		/// <summary>
		/// Position of the first Down in dip, used as the starting corner of a zoom rectangle.
		/// </summary>
		private int DownX,DownY;
		/// <summary>
		/// True between Down and Up. A long press only starts zoom editing if the finger is still
		/// on the screen.
		/// </summary>
		private bool FingerDown;
		private Java.Lang.Thread WaitForNextDownEvent;
		public bool ZoomEnabled = false;
		public bool RightAxisScale = false;
		/// <summary>
		/// DataRange holds values set through the public properties. DataRangeZoom is filled on
		/// finger up after a zoom rectangle. DataRangeChart is whichever of the two OnDraw picked,
		/// and series and cursor mapping read it.
		/// </summary>
		private DataRangeStruct DataRange;
		private DataRangeStruct DataRangeChart;
		private DataRangeStruct DataRangeZoom;

		/// <summary>
		/// Last single-finger position in dip. It is updated on Move before MouseMove is raised and
		/// is read by SeriesClass.CursorRefresh.
		/// </summary>
		public int MouseX, MouseY;
		/// <summary>
		/// Optional text labels for the X axis. When set, OnDraw shows at most five of them at
		/// fixed fractions of the width instead of numbers.
		/// </summary>
		public string[] XscaleLabels = null;

		/// <summary>
		/// Converts pixels to dip by dividing by the display density and truncating. For example,
		/// at density 2.0 both 300 px and 301 px give 150.
		/// </summary>
		private int Px2Dip(int Px)
		{
			return (int)(Px / Context.Resources.DisplayMetrics.Density);
		}

		private int Px2Dip(float Px)
		{
			return (int)(Px / Context.Resources.DisplayMetrics.Density);
		}

		/// <summary>
		/// Margins are in dip around the plot area. OnDraw widens the left and right margins to fit
		/// the axis labels.
		/// </summary>
		public int YmariginHi;						//górny margines wykresu
		public int YmariginLo;						//dolny margines wykresu
		public int XmariginRight;						//prawy margines wykresu
		public int XmariginLeft;						//lewy margines wykresu
		/// <summary>
		/// Control size in dip, matching the canvas after OnDraw scales it by density.
		/// </summary>
		private int ControlWidth
		{
			get {
				return (Px2Dip(Width));
			}
		}

		private int ControlHeight
		{
			get{
				return (Px2Dip(Height));
			}
		}

		/// <summary>
		/// Plot area size in dip, recomputed at the start of each OnDraw as control size minus
		/// margins. Touch and series code use the value from the last draw.
		/// </summary>
		private int ChartWidth;
		private int ChartHeight;

		/// <summary>
		/// Lets OnDraw restore the default right margin only once after the right scale is switched
		/// off, instead of invalidating on every draw.
		/// </summary>
		private bool RightAxisScaleChanged;

		//-----------------------Events----------------------------
		public delegate void OnDrawHandler(Canvas canvas);
		/// <summary>
		/// Raised at the end of OnDraw with the scaled canvas. Each SeriesClass subscribes here to
		/// paint itself.
		/// </summary>
		public event OnDrawHandler OnDrawEvent;
		public event EventHandler MouseMove;


		//-----------------------Paints--------------------------
		private Paint GrayPaint = new Paint();
		/// <summary>
		/// Grid paints: light gray for interval lines and darker gray for the border lines at the
		/// range ends. The three font paints differ only in alignment and take their size from
		/// FontSize.
		/// </summary>
		private Paint GrayPaint2 = new Paint();
		private Paint fontPaintLeft = new Paint();
		private Paint fontPaintRight = new Paint();
		private Paint fontPaintCenter = new Paint();

		//-----------------------Structures-------------------
		public class ZoomClass
		{
			/// <summary>
			/// Zoom rectangle in dip. ZoomEdit means the user is dragging it. ZoomBusy means
			/// DataRangeZoom is being shown, and it blocks a new edit until ZoomReset.
			/// </summary>
			public Rect Rectangle;
			public bool ZoomEdit;
			public bool ZoomBusy;

			public Paint ZoomPaint = new Paint();

			public ZoomClass()
			{
				Rectangle = new Rect();
				ZoomPaint.Color = Color.Blue;
				ZoomPaint.StrokeWidth = 1;
				ZoomPaint.SetStyle(Paint.Style.Stroke);
				ZoomPaint.SetStyle(Paint.Style.Stroke);
				ZoomPaint.SetPathEffect(new DashPathEffect(new float[] { 13, 7, 3, 10 }, 0));
			}

			/// <summary>
			/// Each edge is clamped into MaxRectangle on its own; the edges are not reordered.
			/// </summary>
			public void ZoomLimit(Rect MaxRectangle)
			{
				if (Rectangle.Left < MaxRectangle.Left) Rectangle.Left = MaxRectangle.Left;
				if (Rectangle.Right > MaxRectangle.Right) Rectangle.Right = MaxRectangle.Right;
				if (Rectangle.Top < MaxRectangle.Top) Rectangle.Top = MaxRectangle.Top;
				if (Rectangle.Bottom > MaxRectangle.Bottom) Rectangle.Bottom = MaxRectangle.Bottom;
			}
		}
		private ZoomClass Zoom = new ZoomClass();

		public class PointCursorClass
		{
			/// <summary>
			/// Cursor position in dip (XPoint, YPoint) and the data point it marks (XData, YData).
			/// Visibled is false when the touch X falls outside every visible segment.
			/// </summary>
			public int XPoint;
			public int YPoint;
			public float XData;
			public float YData;
			public bool Visibled;
			public Paint CursorPaint = new Paint();
			public Paint LabelFontPaint;
			/// <summary>
			/// Reads and writes the alignment of LabelFontPaint. Series_Paint overrides the
			/// alignment on each draw, depending on which half of the control the cursor is in.
			/// </summary>
			public StringFormat LabelFormat
			{
				get
				{
					if (LabelFontPaint.TextAlign == Paint.Align.Center)
						return StringFormat.Center;
					if (LabelFontPaint.TextAlign == Paint.Align.Right)
						return StringFormat.Far;
					
					return StringFormat.Near;
				}
				set
				{
					switch (value)
					{
						case StringFormat.Far: LabelFontPaint.TextAlign = Paint.Align.Right; break;
						case StringFormat.Center: LabelFontPaint.TextAlign = Paint.Align.Center; break;
						case StringFormat.Near: LabelFontPaint.TextAlign = Paint.Align.Left; break;
					}
				}
			}

			/// <summary>
			/// FontSize sets the label text size, and the cursor cross uses a dashed 7-on, 3-off
			/// stroke.
			/// </summary>
			public PointCursorClass(int FontSize)
			{
				CursorPaint.Color = Color.Blue;
				CursorPaint.StrokeWidth = 1;
				LabelFontPaint = new Paint
				{
					StrokeWidth = 1,
					TextSize = FontSize,
					FakeBoldText = true,
					TextAlign = Paint.Align.Left
				};

				LabelFontPaint.SetStyle(Paint.Style.Fill);
				CursorPaint.SetStyle(Paint.Style.Stroke);
				CursorPaint.SetPathEffect(new DashPathEffect(new float[] { 7, 3 }, 0));
			}
			
			/// <summary>
			/// Sets the colour of the shared label paint and returns that same paint, so each
			/// DrawText call fetches it again with its own colour.
			/// </summary>
			public Paint GetLabelFontPaint(Color color)
			{
				LabelFontPaint.Color = color;
				return LabelFontPaint;
			}
		}

		/// <summary>
		/// One plotted line bound to a chart. Construction subscribes to the chart's OnDrawEvent
		/// and Touch, so every series created keeps drawing and tracking with that chart. The
		/// caller must set SeriesData before it is drawn.
		/// </summary>
		public class SeriesClass
		{
			/// <summary>
			/// Index window into SeriesData that is drawn and searched by the cursor. If start plus
			/// length runs past the array, Series_Paint resets the window to the whole array.
			/// </summary>
			public int SeriesVisibleStart = 0;
			public int SeriesVisibleLength = 1;
			public Paint SeriesPaint = new Paint();
			public bool RightScale = false;
			public bool PointCursorEnabled = false;
			public bool ContinuityFlagRequired = false;
			public SeriesDataStruct[] SeriesData;
			Point[] SeriesPoints;
			SeriesPointsData[] SeriesPointsData;
			ChartV01 Chart;
			public PointCursorClass PointCursor;
			public string CursorLabel1;
			public string CursorLabel2;
			public string CursorLabel11;
			public string CursorLabel21;
			public Color CursorLabel1Color = Color.Black;
			public Color CursorLabel2Color = Color.Black;
			public Color CursorLabel11Color = Color.Black;
			public Color CursorLabel21Color = Color.Black;
			public bool Hide = false;
			private int FontSize;
			/// <summary>
			/// Copies Chart.FontSize once, so a later font change on the chart does not reach this
			/// series' labels. The chart's own Touch handler was added in the chart constructor,
			/// before this one, so MouseX is already updated when Chart_Touch runs.
			/// </summary>
			public SeriesClass(ChartV01 Chart)
			{
				this.Chart = Chart;
				this.Chart.OnDrawEvent += Series_Paint;
				this.Chart.Touch += Chart_Touch;
				SeriesPaint.Color = Color.Green;
				SeriesPaint.SetStyle(Paint.Style.Stroke);
				SeriesPaint.StrokeWidth = 1;
				FontSize = Chart.FontSize;
				PointCursor = new PointCursorClass(FontSize);
				
			}

			/// <summary>
			/// Scrolls values one place to the left, dropping the first Y and appending lastDataY,
			/// while the X values stay where they are. SeriesData needs at least one element.
			/// </summary>
			public void SeriesLeftShift(float lastDataY)
			{
				for (int i = 0; i < SeriesData.Length - 1; i++)
				{
					SeriesData[i].Y = SeriesData[i + 1].Y;
				}

				SeriesData[SeriesData.Length - 1].Y = lastDataY;
			}

			/// <summary>
			/// Scrolls both X and Y left and moves the chart's DataRange X bounds to the new
			/// window: XMin becomes SeriesData[1].X, which is the first X after the shift, and XMax
			/// becomes lastDataX. For example, X values 0,1,2,3 with lastDataX 4 become 1,2,3,4,
			/// with XMin 1 and XMax 4. Needs at least two points.
			/// </summary>
			public void SeriesLeftShift(float lastDataX, float lastDataY)
			{
				Chart.DataRange.XMin = SeriesData[1].X;
				Chart.DataRange.XMax = lastDataX;

				for (int i = 0; i < SeriesData.Length - 1; i++)
				{
					SeriesData[i].X = SeriesData[i + 1].X;
					SeriesData[i].Y = SeriesData[i + 1].Y;
				}

				SeriesData[SeriesData.Length - 1].X = lastDataX;
				SeriesData[SeriesData.Length - 1].Y = lastDataY;
			}


			public void SetPen(Color color, float width)
			{
				SeriesPaint.Color = color;
				SeriesPaint.StrokeWidth = width;
			}

			/// <summary>
			/// Maps Chart.MouseX back to a data X through DataRangeChart, finds the visible segment
			/// (X[i-1], X[i]] that contains it, and snaps to the nearer end. For example, a range
			/// of 0..10 over ChartWidth 200 with margin 5 and MouseX 60 gives 2.75. Between points
			/// at 2 and 3 the midpoint is 2.5, so the point at 3 is chosen. The search only matches
			/// where X increases with the index.
			/// </summary>
			public void CursorRefresh()
			{
				if (PointCursorEnabled && SeriesData != null)
				{
					float XInterwal = Chart.DataRangeChart.XMax - Chart.DataRangeChart.XMin;
					float YInterwal = Chart.DataRangeChart.YMax - Chart.DataRangeChart.YMin;
					float RightYInterwal = Chart.DataRangeChart.RightYMax - Chart.DataRangeChart.RightYMin;

					int xpz = 0;
					float xptest = Chart.DataRangeChart.XMin + XInterwal * (Chart.MouseX - Chart.XmariginLeft) / Chart.ChartWidth;
					// Stays false if no segment matched. In that case index 0 still fills the data
					// fields below, but the cursor is not drawn.
					PointCursor.Visibled = false;
					for (int i = SeriesVisibleStart + 1; i < SeriesVisibleStart + SeriesVisibleLength; i++)
					{
						if (i < SeriesData.Length)
						{
							if (xptest > SeriesData[i - 1].X && xptest <= SeriesData[i].X)
							{
								if (xptest > SeriesData[i - 1].X + (SeriesData[i].X - SeriesData[i - 1].X) / 2)
									xpz = i;
								else
									xpz = i - 1;
								PointCursor.Visibled = true;
							}
						}
					}

					PointCursor.XData = SeriesData[xpz].X;
					PointCursor.YData = SeriesData[xpz].Y;
					// Converts back to dip with the same mapping as Series_Paint. Y is measured
					// down from YmariginHi on the left or right range.
					PointCursor.XPoint = Chart.XmariginLeft + (int)Math.Round(Chart.ChartWidth * ((PointCursor.XData - Chart.DataRangeChart.XMin)/ XInterwal));

					if (!RightScale)
						PointCursor.YPoint = Chart.YmariginHi + (int)Math.Round(Chart.ChartHeight * ((Chart.DataRangeChart.YMax - PointCursor.YData) / YInterwal));
					else
						PointCursor.YPoint = Chart.YmariginHi + (int)Math.Round(Chart.ChartHeight * ((Chart.DataRangeChart.RightYMax - PointCursor.YData) / RightYInterwal));

					// Clamps the cross into the control so it stays on screen.
					if (PointCursor.XPoint < 0) PointCursor.XPoint = 0;
					if (PointCursor.XPoint > Chart.ControlWidth)
						PointCursor.XPoint = Chart.ControlWidth;
					if (PointCursor.YPoint < 0) PointCursor.YPoint = 0;
					if (PointCursor.YPoint > Chart.ControlHeight)
						PointCursor.YPoint = Chart.ControlHeight;

					// Redraws so that Series_Paint shows the new cursor position.
					Chart.Invalidate();
				}
			}

			/// <summary>
			/// While the cursor is enabled, asks the parent not to intercept, which undoes the
			/// chart's release of interception on one-finger moves. Every Move refreshes the
			/// cursor, including multi-finger moves, where MouseX is not updated.
			/// </summary>
			private void Chart_Touch(object sender, TouchEventArgs e)
			{
				if (PointCursorEnabled)
				{
					if (Chart.CheckIfCursorIsOnTheChartArea(e))
					{
						Chart.Parent.RequestDisallowInterceptTouchEvent(true);
					}
				}
				if (e.Event.Action == MotionEventActions.Move)
				{
					CursorRefresh();
				}
			}
			
			/// <summary>
			/// Draws an octagon: a rectangle whose corners are cut back by corner dip along each
			/// side. The paint's style decides whether the shape is filled or outlined.
			/// </summary>
			void DrawArcRect(Canvas c, Paint paint, int x, int y, int width, int height, int corner)
			{
				int x2 = x + width;
				int y2 = y + height;
				Path path = new Path();
				Point[] points = new Point[8];
				for (int i = 0; i < points.Length; i++)
					points[i] = new Point();

				points[0].X = x;
				points[0].Y = y + corner;

				points[1].X = x + corner;
				points[1].Y = y;

				points[2].X = x2 - corner;
				points[2].Y = y;

				points[3].X = x2;
				points[3].Y = y + corner;

				points[4].X = x2;
				points[4].Y = y2 - corner;

				points[5].X = x2 - corner;
				points[5].Y = y2;

				points[6].X = x + corner;
				points[6].Y = y2;

				points[7].X = x;
				points[7].Y = y2 - corner;

				path.MoveTo(points[0].X, points[0].Y);
				path.LineTo(points[1].X, points[1].Y);
				path.LineTo(points[2].X, points[2].Y);
				path.LineTo(points[3].X, points[3].Y);
				path.LineTo(points[4].X, points[4].Y);
				path.LineTo(points[5].X, points[5].Y);
				path.LineTo(points[6].X, points[6].Y);
				path.LineTo(points[7].X, points[7].Y);
				path.LineTo(points[0].X, points[0].Y);

				c.DrawPath(path, paint);
			}
			
			/// <summary>
			/// Outline variant, drawn with a new 1-dip stroke paint.
			/// </summary>
			void DrawArcRect(Canvas c, Color color, int x, int y, int width, int height, int corner)
			{

				Paint p = new Paint();
				p.Color = color;
				p.SetStyle(Paint.Style.Stroke);
				p.StrokeWidth = 1;
				DrawArcRect(c,p,x,y,width,height,corner);
			}
			
			/// <summary>
			/// Filled variant, drawn with a new fill paint in FillColor.
			/// </summary>
			void DrawFillArcRect(Canvas c, Color FillColor, int x, int y, int width, int height, int corner)
			{

				Paint p = new Paint();
				p.Color = FillColor;
				p.SetStyle(Paint.Style.Fill);
				p.StrokeWidth = 1;
				DrawArcRect(c,p,x,y,width,height,corner);
			}
				

			/// <summary>
			/// Called from the chart's OnDraw after the grid. Maps the visible window of SeriesData
			/// to dip points, draws segments between consecutive points, then draws the cursor
			/// cross and label box. Nothing is drawn while Hide is set or SeriesData is null.
			/// </summary>
			public void Series_Paint(Canvas canvas)
			{
				if (!Hide)
				{
					Rect rect = new Rect(Chart.XmariginLeft, Chart.YmariginHi, Chart.XmariginLeft + Chart.ChartWidth, Chart.YmariginHi + Chart.ChartHeight);
					// The clip is not restored, so the rest of this draw, including series drawn
					// later, is limited to the plot area.
					canvas.ClipRect(rect);
					if (SeriesData != null)
					{
						if (SeriesVisibleLength + SeriesVisibleStart > SeriesData.Length)
						{
							SeriesVisibleLength = SeriesData.Length;
							SeriesVisibleStart = 0;
						}
						SeriesPointsData = new SeriesPointsData[SeriesVisibleLength];

						float interval = Chart.DataRangeChart.XMax - Chart.DataRangeChart.XMin;
						float interval2;
						if (!RightScale)
							interval2 = Chart.DataRangeChart.YMax - Chart.DataRangeChart.YMin;
						else
							interval2 = Chart.DataRangeChart.RightYMax - Chart.DataRangeChart.RightYMin;

						for (int i = 0; i < SeriesPointsData.Length; i++)
						{
							if (i + SeriesVisibleStart < SeriesData.Length)
							{
								// Example: with DataRangeChart X 0..10, ChartWidth 200 and
								// XmariginLeft 5, an X of 2.5 maps to 5 + 200 * 0.25 = 55. Y uses
								// the maximum minus the value, because dip Y grows downward.
								SeriesPointsData[i].X = Chart.XmariginLeft + (int)Math.Round(Chart.ChartWidth * ((SeriesData[i + SeriesVisibleStart].X - Chart.DataRangeChart.XMin) / interval));
								if (!RightScale)
									SeriesPointsData[i].Y = Chart.YmariginHi + (int)Math.Round(Chart.ChartHeight * ((Chart.DataRangeChart.YMax - SeriesData[i + SeriesVisibleStart].Y) / interval2));
								else
									SeriesPointsData[i].Y = Chart.YmariginHi + (int)Math.Round(Chart.ChartHeight * ((Chart.DataRangeChart.RightYMax - SeriesData[i + SeriesVisibleStart].Y) / interval2));

								SeriesPointsData[i].continuity = SeriesData[i + SeriesVisibleStart].continuity;

								// Points far outside the range are pinned to the control's bounds,
								// and the clip hides what falls outside the plot area.
								if (SeriesPointsData[i].X < 0) SeriesPointsData[i].X = 0;
								if (SeriesPointsData[i].X > Chart.XmariginLeft + Chart.ControlWidth)
									SeriesPointsData[i].X = Chart.XmariginLeft + Chart.ControlWidth;
								if (SeriesPointsData[i].Y < 0) SeriesPointsData[i].Y = 0;
								if (SeriesPointsData[i].Y > Chart.YmariginHi + Chart.ChartHeight)
									SeriesPointsData[i].Y = Chart.YmariginHi + Chart.ChartHeight;
							}
						}

						for (int i = 1; i < SeriesPointsData.Length; i++)
						{
							// The segment ending at point i is solid unless ContinuityFlagRequired
							// is set and that point's continuity is false, in which case it is
							// dashed 7 on, 13 off. The effect is set on the shared SeriesPaint
							// before each segment.
							if (SeriesPointsData[i].continuity || !ContinuityFlagRequired)
							{
								SeriesPaint.SetPathEffect(new PathEffect());
							}
							else
							{
								SeriesPaint.SetStyle(Paint.Style.Stroke);
								SeriesPaint.SetPathEffect(new DashPathEffect(new float[] { 7, 13 }, 0));
							}
							try
							{
								canvas.DrawLine(
									SeriesPointsData[i - 1].X,
									SeriesPointsData[i - 1].Y,
									SeriesPointsData[i].X,
									SeriesPointsData[i].Y,
									SeriesPaint);
							}
							catch { }
						}


						if (PointCursorEnabled)
						{
							if (PointCursor.Visibled)
							{
								try
								{
									// Cross with 13-dip arms centred on the cursor.
									canvas.DrawLine(PointCursor.XPoint - 13, PointCursor.YPoint, PointCursor.XPoint + 13, PointCursor.YPoint, PointCursor.CursorPaint);
									canvas.DrawLine(PointCursor.XPoint, PointCursor.YPoint - 13, PointCursor.XPoint, PointCursor.YPoint + 13, PointCursor.CursorPaint);
								}
								catch { }

								int textx;
								int texty1, texty2;
								// The label sits 7 dip from the cursor on the side facing the
								// control's centre. It is right-aligned to the cursor's left in
								// the right half and left-aligned otherwise. The two rows, 1.5
								// FontSize apart, go above the cursor in the lower half and below
								// it in the upper half.
								if (PointCursor.XPoint > Chart.ControlWidth / 2)
								{
									textx = PointCursor.XPoint - 7;
									PointCursor.LabelFontPaint.TextAlign = Paint.Align.Right;
								}
								else
								{
									textx = PointCursor.XPoint + 7;
									PointCursor.LabelFontPaint.TextAlign = Paint.Align.Left;
								}

								if (PointCursor.YPoint > Chart.ControlHeight / 2)
								{
									texty2 = PointCursor.YPoint - 7;
									texty1 = texty2 - (int)(1.5f * FontSize);
								}
								else
								{
									texty1 = PointCursor.YPoint + 7 + FontSize;
									texty2 = texty1 + (int)(1.5f * FontSize);
								}

								// Row one holds CursorLabel1 then CursorLabel11, and row two holds
								// CursorLabel2 then CursorLabel21, with a gap of FontSize between
								// them. Null labels measure as 3x3 through MeasureString. The
								// width is that of the wider row, and the height is the taller
								// text of row one.
								SizeF s11 = ChartV01.MeasureString(CursorLabel1, PointCursor.LabelFontPaint);
								SizeF s21 = ChartV01.MeasureString(CursorLabel2, PointCursor.LabelFontPaint);
								SizeF s12 = ChartV01.MeasureString(CursorLabel11, PointCursor.LabelFontPaint);
								SizeF s22 = ChartV01.MeasureString(CursorLabel21, PointCursor.LabelFontPaint);
								
								int width11 = (int)(s11.Width + s12.Width + FontSize);
								int width21 = (int)(s21.Width + s22.Width + FontSize);
								int width = width11;
								if (width21 > width11) width = width21;
								int height = (int)s11.Height;
								if (s12.Height > s11.Height) height = (int)s12.Height;
								
								// rwidth and rheight hold the right and bottom coordinates of the
								// box, not its size; the size is taken as their difference below.
								// The box adds 3 dip around the text.
								int rx = 0;
								int ry = 0;
								int rwidth = 3;
								int rheight = 3;
								if (PointCursor.LabelFontPaint.TextAlign == Paint.Align.Left)
								{
									rx = textx - 3;
									ry = texty1 - height - 3;
									rwidth = textx + width + 3;
									rheight = texty2 + 3;
								}
								else
								{
									rx = textx - width - 3;
									ry = texty1 - height - 3;
									rwidth = textx + 3;
									rheight = texty2 + 3;
								}

								// The box and all labels are drawn only when a first-column label
								// exists; second-column labels alone are not shown.
								if (CursorLabel1 != null || CursorLabel2 != null)
								{
									DrawFillArcRect(canvas, Chart.LabelBackColor, rx, ry, rwidth - rx, rheight - ry, 2);
									DrawArcRect(canvas, Android.Graphics.Color.DarkBlue, rx, ry, rwidth - rx, rheight - ry, 2);
		
									if (PointCursor.LabelFontPaint.TextAlign == Paint.Align.Left)
									{
										if (CursorLabel1 != null)
											canvas.DrawText(CursorLabel1, textx, texty1,
											                PointCursor.GetLabelFontPaint(CursorLabel1Color));
										if (CursorLabel2 != null)
											canvas.DrawText(CursorLabel2, textx, texty2,
											                PointCursor.GetLabelFontPaint(CursorLabel2Color));
										if (CursorLabel11 != null)
											canvas.DrawText(CursorLabel11, textx + s11.Width + (float)FontSize, texty1,
											                PointCursor.GetLabelFontPaint(CursorLabel11Color));
										if (CursorLabel21 != null)
											canvas.DrawText(CursorLabel21, textx + s21.Width + (float)FontSize, texty2,
											                PointCursor.GetLabelFontPaint(CursorLabel21Color));
									}
									else
									{
										// Right-aligned text ends at textx, so the second column
										// is drawn at textx. The first column is shifted left by
										// the width of that row's second-column text plus the gap.
										if (CursorLabel11 != null)
											canvas.DrawText(CursorLabel11, textx, texty1,
											                PointCursor.GetLabelFontPaint(CursorLabel11Color));
										if (CursorLabel21 != null)
											canvas.DrawText(CursorLabel21, textx, texty2,
											                PointCursor.GetLabelFontPaint(CursorLabel21Color));
										if (CursorLabel1 != null)
											canvas.DrawText(CursorLabel1, textx - s12.Width - (float)FontSize, texty1,
											                PointCursor.GetLabelFontPaint(CursorLabel1Color));
										if (CursorLabel2 != null)
											canvas.DrawText(CursorLabel2, textx - s22.Width - (float)FontSize, texty2,
											                PointCursor.GetLabelFontPaint(CursorLabel2Color));
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true for every event, so both touch handlers treat every touch as being on the
		/// plot area.
		/// </summary>
		public bool CheckIfCursorIsOnTheChartArea(TouchEventArgs e)
		{
			return true;
		}

		/// <summary>
		/// Runs on a background thread after the first Down and polls every 10 ms. A second Down
		/// clears FirstClick and ends the loop with the count at 20 or below, which is a double
		/// tap. Reaching 21 ticks, about 200 ms, counts as a long press. The result is posted to
		/// the UI thread, where view and zoom state are changed.
		/// </summary>
		private void WaitForNextDownEventRun()
		{
			TimeCounter = 0;
			while (FirstClick)
			{
				TimeCounter++;
				if (TimeCounter > 20)
				{
					FirstClick = false;
					break;
				}
				Java.Lang.Thread.Sleep(10);
			}

			bool longPress = TimeCounter > 20;
			Post(() =>
			{
				// A long press with zoom enabled, the finger still down and no zoom shown starts a
				// 1x1 rectangle at the Down point, clamped to the plot area; two-finger moves then
				// size it.
				if (longPress)
				{
					if (ZoomEnabled && FingerDown && !Zoom.ZoomEdit && !Zoom.ZoomBusy)
					{
						Zoom.ZoomEdit = true;
						Zoom.Rectangle.Left = DownX;
						Zoom.Rectangle.Top = DownY;
						Zoom.ZoomLimit(new Rect(XmariginLeft, YmariginHi, XmariginLeft + ChartWidth, YmariginHi + ChartHeight));
						Zoom.Rectangle.Right = Zoom.Rectangle.Left + 1;
						Zoom.Rectangle.Bottom = Zoom.Rectangle.Top + 1;
					}
				}
				else
				{
					// Double tap: collapse the rectangle and return to the full DataRange.
					Zoom.Rectangle.Left = 0;
					Zoom.Rectangle.Top = 0;
					Zoom.Rectangle.Right = Zoom.Rectangle.Left + 1;
					Zoom.Rectangle.Bottom = Zoom.Rectangle.Top + 1;
					ZoomReset();
					// PostInvalidate queues a redraw of the chart.
					PostInvalidate();
				}
			});
		}

		/// <summary>
		/// Handles the view's own touches in dip. Down starts or ends the tap timing, a two-finger
		/// Move while editing stretches the zoom rectangle between the fingers, and a one-finger
		/// Move updates MouseX/MouseY and raises MouseMove. Up turns a rectangle larger than 3x3
		/// dip into DataRangeZoom.
		/// </summary>
		private void ChartV01_Touch(object sender, TouchEventArgs e)
		{
			if (CheckIfCursorIsOnTheChartArea(e))
			{
					// Keeps scrolling parents from taking the gesture; a one-finger Move below
					// gives interception back.
					Parent.RequestDisallowInterceptTouchEvent(true);
					
				if (e.Event.Action == MotionEventActions.Down)
				{
					
					// A Down while the wait thread is still running is the second tap; clearing
					// FirstClick makes that thread report a double tap.
					if (!FirstClick)
					{
						FirstClick = true;
						FingerDown = true;
						DownX = Px2Dip(e.Event.GetX());
						DownY = Px2Dip(e.Event.GetY());
						WaitForNextDownEvent = new Java.Lang.Thread(WaitForNextDownEventRun); 	//Start a thread that determines whether it should start drawing rectangle of zoom
						WaitForNextDownEvent.Start();
					}
					else
					{
						FirstClick = false;
					}
				}

				if (e.Event.Action == MotionEventActions.Move)
				{
					if (ZoomEnabled)
					{
						if (Zoom.ZoomEdit)
						{
							if (e.Event.PointerCount > 1)
							{
								int x1 = Px2Dip(e.Event.GetX(0));
								int y1 = Px2Dip(e.Event.GetY(0));
								int x2 = Px2Dip(e.Event.GetX(1));
								int y2 = Px2Dip(e.Event.GetY(1));
		
								// Orders the edges so that Left < Right and Top < Bottom,
								// whichever finger is where.
								if (x1 < x2)
								{
									Zoom.Rectangle.Left = x1;
									Zoom.Rectangle.Right = x2;
								}
								else
								{
									Zoom.Rectangle.Left = x2;
									Zoom.Rectangle.Right = x1;
								}
		
								if (y1 < y2)
								{
									Zoom.Rectangle.Top = y1;
									Zoom.Rectangle.Bottom = y2;
								}
								else
								{
									Zoom.Rectangle.Top = y2;
									Zoom.Rectangle.Bottom = y1;
								}
								Zoom.ZoomLimit(new Rect(XmariginLeft, YmariginHi, XmariginLeft + ChartWidth, YmariginHi + ChartHeight));
								Invalidate();
							}
						}
					}
					// Single-finger moves let the parent intercept again and report the position;
					// multi-finger moves leave MouseX unchanged.
					if (e.Event.PointerCount == 1)
					{
						Parent.RequestDisallowInterceptTouchEvent(false);
						MouseX = Px2Dip(e.Event.GetX());
						MouseY = Px2Dip(e.Event.GetY());
						if (MouseMove != null)
							MouseMove(this, new EventArgs());
					}
				}
			}
			// Up is handled outside the area check, so FingerDown is cleared on every release.
			// While a zoom is shown (ZoomBusy), release does nothing more.
			if (e.Event.Action == MotionEventActions.Up)
			{
				FingerDown = false;
				if (!Zoom.ZoomBusy)
				{
					if (ZoomEnabled)
					{
						Zoom.ZoomEdit = false;
						// Rectangles of 3 dip or less in either direction are dropped, so a plain
						// release after a long press does not zoom.
						if (Zoom.Rectangle.Height() > 3 && Zoom.Rectangle.Width() > 3)
						{
							Zoom.ZoomBusy = true;
							float x = DataRange.XMax - DataRange.XMin;
							float y = DataRange.YMax - DataRange.YMin;
							float z = DataRange.RightYMax - DataRange.RightYMin;

							// Maps the rectangle from dip to data through the full DataRange. For
							// example, X 0..100, ChartWidth 200, XmariginLeft 5, Left 55 and width
							// 50 give XMin 25 and XMax 50. Y is measured from the top, so Top
							// gives the new maximum.
							DataRangeZoom.XMin = DataRange.XMin + x * (Zoom.Rectangle.Left - XmariginLeft) / ChartWidth;
							DataRangeZoom.XMax = DataRangeZoom.XMin + x * Zoom.Rectangle.Width() / ChartWidth;

							DataRangeZoom.YMax = DataRange.YMax - y * (Zoom.Rectangle.Top - YmariginHi) / ChartHeight;
							DataRangeZoom.YMin = DataRangeZoom.YMax - y * Zoom.Rectangle.Height() / ChartHeight;

							DataRangeZoom.RightYMax = DataRange.RightYMax - z * (Zoom.Rectangle.Top - YmariginHi) / ChartHeight;
							DataRangeZoom.RightYMin = DataRangeZoom.RightYMax - z * Zoom.Rectangle.Height() / ChartHeight;

							// Intervals shrink by the same ratio as the range, so the zoomed view
							// keeps the same number of grid lines and labels. For example, an
							// interval of 10 over a range of 100 becomes 2.5 over 25.
							DataRangeZoom.XScaleLinesInterval = DataRange.XScaleLinesInterval * (DataRangeZoom.XMax - DataRangeZoom.XMin) / x;
							DataRangeZoom.XScaleLabelInterval = DataRange.XScaleLabelInterval * (DataRangeZoom.XMax - DataRangeZoom.XMin) / x;
							DataRangeZoom.YScaleLinesInterval = DataRange.YScaleLinesInterval * (DataRangeZoom.YMax - DataRangeZoom.YMin) / y;
							DataRangeZoom.YScaleLabelInterval = DataRange.YScaleLabelInterval * (DataRangeZoom.YMax - DataRangeZoom.YMin) / y;
							DataRangeZoom.RightYScaleLabelInterval = DataRange.RightYScaleLabelInterval * (DataRangeZoom.RightYMax - DataRangeZoom.RightYMin) / z;
						}
						// Redraws: OnDraw now picks DataRangeZoom because ZoomBusy is set, and no
						// longer draws the rectangle because ZoomEdit is cleared.
						Invalidate();
					}
				}
			}
		}

		//-----------Ftended Properties------------
		//------left Scale----------
		public float XDataMin
		{
			// These setters change DataRange only; while a zoom is shown, changes appear after
			// ZoomReset.
			set { DataRange.XMin = value; }
			get { return DataRange.XMin; }
		}

		public float XDataMax
		{
			set
			{
				// A maximum not above the current minimum becomes the minimum + 10; for example,
				// min 5 with max 3 gives 15. Set the minimum first.
				DataRange.XMax = value;
				if (DataRange.XMax <= XDataMin)
					DataRange.XMax = XDataMin + 10;
			}
			get { return DataRange.XMax; }
		}

		public float YDataMin
		{
			set { DataRange.YMin = value; }
			get { return DataRange.YMin; }
		}

		public float YDataMax
		{
			set
			{
				DataRange.YMax = value;
				if (DataRange.YMax <= YDataMin)
					DataRange.YMax = YDataMin + 10;
			}
			get { return DataRange.YMax; }
		}

		//------Right Scale----------

		public float RightYDataMin
		{
			set { DataRange.RightYMin = value; }
			get { return DataRange.RightYMin; }
		}

		public float RightYDataMax
		{
			set
			{
				DataRange.RightYMax = value;
				if (DataRange.RightYMax <= RightYDataMin)
					DataRange.RightYMax = RightYDataMin + 10;
			}
			get { return DataRange.RightYMax; }
		}

		//-------others------
		public float XScaleLinesInterval
		{
			get { return DataRange.XScaleLinesInterval; }
			set
			{
				// A zero step is replaced by 2, because OnDraw's grid and label loops advance by
				// these values and would never finish with 0.
				DataRange.XScaleLinesInterval = value;
				if (value == 0)
					DataRange.XScaleLinesInterval = 2;
			}
		}

		public float XScaleLabelInterval
		{
			get { return DataRange.XScaleLabelInterval; }
			set
			{
				DataRange.XScaleLabelInterval = value;
				if (value == 0)
					DataRange.XScaleLabelInterval = 2;
			}
		}

		public float YScaleLinesInterval
		{
			get { return DataRange.YScaleLinesInterval; }
			set
			{
				DataRange.YScaleLinesInterval = value;
				if (value == 0)
					DataRange.YScaleLinesInterval = 2;
			}
		}

		public float YScaleLabelInterval
		{
			get { return DataRange.YScaleLabelInterval; }
			set
			{
				DataRange.YScaleLabelInterval = value;
				if (value == 0)
					DataRange.YScaleLabelInterval = 2;
			}
		}

		public float RightYScaleLabelInterval
		{
			get { return DataRange.RightYScaleLabelInterval; }
			set
			{
				DataRange.RightYScaleLabelInterval = value;
				if (value == 0)
					DataRange.RightYScaleLabelInterval = 2;
			}
		}

		//-----------------
		public int FontSize
		{
			get { return _fontSize; }
			
			set {
				// Applies the size to the chart's three label paints only; series created earlier
				// keep their own copy.
				_fontSize = value;
				fontPaintLeft.TextSize = (float)value;
				fontPaintRight.TextSize = (float)value;
				fontPaintCenter.TextSize = (float)value;
			}
		}

		/// <summary>
		/// Background of the cursor label box, transparent by default.
		/// </summary>
		public Color LabelBackColor = Color.Transparent;

		/// <summary>
		/// Axis captions, unit suffixes and .NET numeric format strings used by OnDraw for scale
		/// labels; "0" prints whole numbers.
		/// </summary>
		public string XaxisLabel = "";
		public string YaxisLabel = "";
		public string XaxisUnits = "";
		public string XaxisFromat = "0";
		public string YaxisUnits = "";
		public string YaxisFromat = "0";
		public string RightYaxisUnits = "";
		public string RightYaxisFromat = "0";
		//-----------start up event----------
		public ChartV01(Context context)
			: base(context)
		{
			// Subscribed first, so this handler runs before any series' Touch handler.
			Touch += new EventHandler<TouchEventArgs>(ChartV01_Touch);

			DataRange.XMin = 0;
			DataRange.XMax = 10;
			DataRange.YMin = 0;
			DataRange.YMax = 10;

			DataRange.XScaleLabelInterval = 1;
			DataRange.YScaleLabelInterval = 1;
			DataRange.XScaleLinesInterval = 1;
			DataRange.YScaleLinesInterval = 1;
			DataRange.RightYScaleLabelInterval = 1;

			GrayPaint.Color = Android.Graphics.Color.LightGray;
			GrayPaint.SetStyle(Paint.Style.Fill);
			GrayPaint.StrokeWidth = 1;

			GrayPaint2.Color = Android.Graphics.Color.Gray;
			GrayPaint2.SetStyle(Paint.Style.Fill);
			GrayPaint2.StrokeWidth = 1;

			fontPaintLeft.Color = Android.Graphics.Color.Black;
			fontPaintLeft.SetStyle(Paint.Style.Fill);
			fontPaintLeft.StrokeWidth = 1;
			fontPaintLeft.TextAlign = Paint.Align.Left;
			
			fontPaintRight.Color = Android.Graphics.Color.Black;
			fontPaintRight.SetStyle(Paint.Style.Fill);
			fontPaintRight.StrokeWidth = 1;
			fontPaintRight.TextAlign = Paint.Align.Right;

			fontPaintCenter.Color = Android.Graphics.Color.Black;
			fontPaintCenter.SetStyle(Paint.Style.Fill);
			fontPaintCenter.StrokeWidth = 1;
			fontPaintCenter.TextAlign = Paint.Align.Center;
			
			// FontSize 10 gives margins of 15 dip top, 25 bottom, 20 right and 5 left; OnDraw
			// widens the left and right margins as the labels need.
			FontSize = 10;
			YmariginHi = (int)(FontSize * 1.5);
			YmariginLo = (int)(FontSize * 2.5);
			XmariginRight = (int)(FontSize * 2);
			XmariginLeft = 5;
		}

		/// <summary>
		/// Shows the full DataRange again and allows a new zoom. It is also called from the
		/// double-tap path on the UI thread.
		/// </summary>
		public void ZoomReset()
		{
			// Struct assignment, so DataRangeChart is a copy that later edits to DataRange do not
			// change until the next draw.
			DataRangeChart = DataRange;
			Zoom.ZoomBusy = false;
		}

		/// <summary>
		/// Shifts the label array like SeriesLeftShift, dropping the first label. XscaleLabels must
		/// be non-null with at least one entry.
		/// </summary>
		public void XLabelsLeftShift(string lastLabel)
		{
			for (int i = 0; i < XscaleLabels.Length - 1; i++)
			{
				XscaleLabels[i] = XscaleLabels[i + 1];
			}

			XscaleLabels[XscaleLabels.Length - 1] = lastLabel;
		}

		/// <summary>
		/// Measures text bounds with the given paint. Null measures as 3x3, so label box sizing
		/// still works when labels are missing.
		/// </summary>
		public static SizeF MeasureString(string str, Paint paint)
		{
			Rect bounds = new Rect();
			if (str != null) paint.GetTextBounds(str, 0, str.Length, bounds);
			else
			{
				bounds.Top = 0;
				bounds.Bottom = 3;
				bounds.Left = 0;
				bounds.Right = 3;
			}
			return new SizeF(bounds.Width(), bounds.Height());
		}

		protected override void OnDraw(Canvas canvas)
		{
			// Scaling by density makes every coordinate below, and all series drawing, be in dip.
			float scale = Context.Resources.DisplayMetrics.Density;
			canvas.Scale(scale, scale);

			// Picks the range for this draw; series and CursorRefresh read DataRangeChart, so they
			// follow the zoom as well.
			if (!Zoom.ZoomBusy) DataRangeChart = DataRange;
			else DataRangeChart = DataRangeZoom;

			ChartWidth = ControlWidth - (XmariginLeft + XmariginRight);
			ChartHeight = ControlHeight - (YmariginHi + YmariginLo);

			//--------------------- GRID ----------------------------
			//Draw vertical lines
			for (float i = DataRangeChart.XMin; i <= DataRangeChart.XMax; i += DataRangeChart.XScaleLinesInterval)
			{
				// Vertical grid lines run from XMin in steps of XScaleLinesInterval. The plot's
				// right edge and the lines at XMin and XMax are drawn separately, with the range
				// ends in darker gray.
				canvas.DrawLine(
					(int)(XmariginLeft + ChartWidth * (i - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), YmariginHi,
					(int)(XmariginLeft + ChartWidth * (i - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), ControlHeight - YmariginLo, GrayPaint);
			}
			canvas.DrawLine(XmariginLeft + ChartWidth, YmariginHi, XmariginLeft + ChartWidth, ControlHeight - YmariginLo, GrayPaint);

			float i2 = DataRangeChart.XMin;
			canvas.DrawLine(
					(int)(XmariginLeft + ChartWidth * (i2 - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), YmariginHi,
					(int)(XmariginLeft + ChartWidth * (i2 - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), ControlHeight - YmariginLo, GrayPaint2);

			i2 = DataRangeChart.XMax;
			canvas.DrawLine(
					(int)(XmariginLeft + ChartWidth * (i2 - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), YmariginHi,
					(int)(XmariginLeft + ChartWidth * (i2 - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), ControlHeight - YmariginLo, GrayPaint2);
			
			//Draw labels on oX axis;
			if (XscaleLabels == null)
			{
				//no labels, put numbers as labels
				for (float i = DataRangeChart.XMin; i <= DataRangeChart.XMax; i += DataRangeChart.XScaleLabelInterval)
				{
					// Numeric labels at each XScaleLabelInterval step, centred under their grid
					// position at the bottom of the control.
					canvas.DrawText(i.ToString(XaxisFromat) + XaxisUnits,
					                (int)(XmariginLeft + ChartWidth * (i - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), ControlHeight - 3,
					                fontPaintCenter);
				}
			}
			else
			{
				//0%
				canvas.DrawText(XscaleLabels[0], XmariginLeft, ControlHeight - YmariginLo + FontSize,
				                fontPaintCenter);
				//100%
				canvas.DrawText(XscaleLabels[XscaleLabels.Length - 1], XmariginLeft + ChartWidth,
				                ControlHeight - YmariginLo + FontSize, fontPaintCenter);
				//50%
				if (XscaleLabels.Length > 2)
					canvas.DrawText(XscaleLabels[XscaleLabels.Length / 2], XmariginLeft + ChartWidth / 2,
					                ControlHeight - YmariginLo + FontSize, fontPaintCenter);
				// With text labels, index and position scale together: for 9 labels, indices 0, 2,
				// 4, 6 and 8 go at 0, 1/4, 1/2, 3/4 and full width. The middle label needs more
				// than two labels, and the quarter labels need more than four.
				if (XscaleLabels.Length > 4)
				{
					canvas.DrawText(XscaleLabels[XscaleLabels.Length / 4], XmariginLeft + ChartWidth / 4,
					                ControlHeight - YmariginLo + FontSize, fontPaintCenter);
					canvas.DrawText(XscaleLabels[3 * XscaleLabels.Length / 4], XmariginLeft + 3 * ChartWidth / 4,
					                ControlHeight - YmariginLo + FontSize, fontPaintCenter);
				}
			}
			
			//Draw horizontal lines
			for (float i = DataRangeChart.YMax; i >= DataRangeChart.YMin; i -= DataRangeChart.YScaleLinesInterval)
			{
				// Horizontal lines run from YMax downward in steps of YScaleLinesInterval. Y is
				// flipped, so YMax lies at YmariginHi.
				canvas.DrawLine(
					XmariginLeft, (int)(ChartHeight + YmariginHi - ChartHeight * (i - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
					XmariginLeft + ChartWidth, (int)(ChartHeight + YmariginHi - ChartHeight * (i - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)), GrayPaint);
			}
			canvas.DrawLine(
					XmariginLeft, YmariginHi + ChartHeight, XmariginLeft + ChartWidth, YmariginHi + ChartHeight, GrayPaint);

			i2 = DataRangeChart.YMax;
			canvas.DrawLine(
					XmariginLeft, (int)(ChartHeight + YmariginHi - ChartHeight * (i2 - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
					XmariginLeft + ChartWidth, (int)(ChartHeight + YmariginHi - ChartHeight * (i2 - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)), GrayPaint2);
			
			i2 = DataRangeChart.YMin;
			canvas.DrawLine(
					XmariginLeft, (int)(ChartHeight + YmariginHi - ChartHeight * (i2 - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
					XmariginLeft + ChartWidth, (int)(ChartHeight + YmariginHi - ChartHeight * (i2 - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)), GrayPaint2);
			
			//Draw labels on oY axix
			i2 = DataRangeChart.YMax;
			float i2_r = DataRangeChart.RightYMax;
			while (i2 >= DataRangeChart.YMin)
			{
				string str = i2.ToString(YaxisFromat) + YaxisUnits;
				SizeF lbl_Width = MeasureString(str, fontPaintRight);
				
				int width = (int)lbl_Width.Width;
				int height = (int)lbl_Width.Height;
				// The left margin grows to the widest label plus 7 dip, and the view redraws with
				// the new margin; it never shrinks here.
				if (width > XmariginLeft - 7)
				{
					XmariginLeft = width + 7;
					Invalidate();
				}
				
				//Left Scale
				canvas.DrawText(str, XmariginLeft - 3,
					height / 2 + (int)(ChartHeight + YmariginHi - ChartHeight * (i2 - DataRangeChart.YMin) /
	                (DataRangeChart.YMax - DataRangeChart.YMin)), fontPaintRight);
				
				i2 -= DataRangeChart.YScaleLabelInterval;
			}

			//Right Scale
			if (RightAxisScale)
			{
				// Marks that the right scale is on, so turning it off later resets the right
				// margin once.
				RightAxisScaleChanged = false;
				while (i2_r >= DataRangeChart.RightYMin)
				{
					//Draw Right Scale
					string str = i2_r.ToString(RightYaxisFromat) + RightYaxisUnits;
					SizeF lbl_Width = MeasureString(str, fontPaintLeft);
					
					int width = (int)lbl_Width.Width;
					int height = (int)lbl_Width.Height;
					// Same growth rule as the left margin, applied to right-scale labels.
					if (width > XmariginRight - 7)
					{
						XmariginRight = width + 7;
						Invalidate();
					}
					canvas.DrawText(str,
						XmariginLeft + ChartWidth + 3,
						height / 2 + (int)(ChartHeight + YmariginHi - ChartHeight * (i2_r - DataRangeChart.RightYMin) /
	                    (DataRangeChart.RightYMax - DataRangeChart.RightYMin)), fontPaintLeft);

					i2_r -= DataRangeChart.RightYScaleLabelInterval;
				}
			}
				//End Right Scale
			
			else
			{
				// Right scale off: restore the default right margin once, not on every draw.
				if (!RightAxisScaleChanged)
				{
					RightAxisScaleChanged = true;
					XmariginRight = (int)(FontSize * 2);
					Invalidate();
				}
			}
			//Draw labels on axes
			canvas.DrawText(XaxisLabel, ControlWidth - 7, ControlHeight - 5 - FontSize, fontPaintRight);
			canvas.DrawText(YaxisLabel, XmariginLeft, FontSize / 2 + 3, fontPaintLeft);
			
			// The rectangle is drawn only while it is being dragged.
			if (Zoom.ZoomEdit)
			{
				canvas.DrawRect(Zoom.Rectangle, Zoom.ZoomPaint);
			}
			// Series draw last, on top of the grid, using the scaled canvas.
			if (OnDrawEvent != null)
				OnDrawEvent(canvas);
		}
		
		/// <summary>
		/// Creates a series already subscribed to this chart's draw and touch events; the caller
		/// still sets its SeriesData.
		/// </summary>
		public ChartV01.SeriesClass CreateSeries()
		{
			return new ChartV01.SeriesClass(this);
		}

		/// <summary>
		/// Requests a redraw, for example after SeriesData or ranges were changed.
		/// </summary>
		public void Refresh()
		{
			Invalidate();
		}

	}
}
