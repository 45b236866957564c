/*
 * Draws an Android bar chart (a histogram) from an array of bars whose X positions are spread
 * evenly across a configurable axis range. Callers set the range, bar count and labels through the
 * public properties, then call SetValue for each bar, which also picks the bar's colour. OnDraw
 * draws the grid, scale labels, axis labels and bars, with the canvas scaled by screen density so
 * all coordinates are in dip. A touch drag stores the finger position in dip, raises MouseMove and
 * redraws. The next OnDraw finds the bar under MouseX and draws a dashed crosshair and a framed
 * value label there.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Math = System.Math;

namespace HistChartV01Control
{
    /// <summary>
    /// Custom View that keeps its bar data and axis settings in fields and draws everything itself
    /// in OnDraw.
    /// </summary>
    public class HistChartV01 : View
    {
        #region Declarations
        /// <summary>
        /// Axis limits plus the step between grid lines and between scale labels on each axis, all
        /// in data units.
        /// </summary>
        struct DataRangeStruct
        {
            public float XMin;
            public float XMax;
            public float YMin;
            public float YMax;
            public float XScaleLinesInterval;
            public float XScaleLabelInterval;
            public float YScaleLinesInterval;
            public float YScaleLabelInterval;
        };
        /// <summary>
        /// Range set through the public properties. OnDraw copies it into DataRangeChart before
        /// drawing.
        /// </summary>
        DataRangeStruct DataRange;
        /// <summary>
        /// Copy of DataRange taken at the start of each OnDraw. Being a struct, it is a separate
        /// value, so the drawing code reads one consistent set of limits.
        /// </summary>
        DataRangeStruct DataRangeChart;

        public string xaxisLabel = "PV";
        public string yaxisLabel = "Frequency";

        public string xaxisUnits = "%";
        /// <summary>
        /// Format string passed to float.ToString for the X scale labels. "0" shows whole numbers.
        /// </summary>
        public string xaxisFromat = "0";
        public string yaxisUnits = "%";
        public string yaxisFromat = "0";

        public Color LabelBackColor = Color.Ivory;

        /// <summary>
        /// Colours for the two main cursor label lines (1 and 2) and the two extra lines drawn
        /// beside them (11 and 21).
        /// </summary>
        public Color CursorLabel1Color = Color.Green;
        public Color CursorLabel2Color = Color.Red;
        public Color CursorLabel11Color = Color.Blue;
        public Color CursorLabel21Color = Color.DarkGray;

        /// <summary>
        /// Last touch position in dip, written by the touch handler and compared with bar extents
        /// in OnDraw to choose the cursor bar.
        /// </summary>
        public int MouseX;
        public int MouseY;
        public bool PointCursorEnabled = true;

        /// <summary>
        /// Chart margins in dip. The constructor overwrites these from the font size, and OnDraw
        /// may widen XmariginLeft to fit the Y labels.
        /// </summary>
        public int YmariginHi = 10;  // top 
        public int YmariginLo = 13;  // bottom
        public int XmariginRight = 10;
        public int XmariginLeft = 17;

        /// <summary>
        /// Bar count and bar array. Both are replaced together by the NoOfParts setter.
        /// </summary>
        int noOfParts;
        SeriesDataStruct [] ChartData;

        public PointCursorClass PointCursor;

        /// <summary>
        /// Light grey fills the grid lines, darker grey the border lines, and stroked grey outlines
        /// each bar. The three font paints differ only in text alignment.
        /// </summary>
        Paint GrayPaint = new Paint();
        Paint GrayPaint2 = new Paint();
        Paint GrayPaint3 = new Paint();
        Paint fontPaintLeft = new Paint();
        Paint fontPaintRight = new Paint();
        Paint fontPaintCenter = new Paint();

        public string CursorLabel1;
        public string CursorLabel2;
        public string CursorLabel11;
        public string CursorLabel21;

        /// <summary>
        /// Flipped on every touch-down. While it is true, each touch event asks the parent not to
        /// take over the gesture.
        /// </summary>
        bool TouchSwitch;


        /// <summary>
        /// Raised after each touch move, once MouseX and MouseY hold the new position.
        /// </summary>
        public event EventHandler MouseMove;

        /// <summary>
        /// Width and height of the plot area inside the margins, in dip, recomputed on every draw.
        /// </summary>
        int ChartWidth;
        int ChartHeight;

        int _fontSize;
        #endregion

        # region Constructor
        /// <summary>
        /// Sets up the paints and a 0..100 range on both axes with steps of 10, then builds the
        /// bars and derives the margins from the font size.
        /// </summary>
        public HistChartV01 (Android.Content.Context context) : base(context) 
        {
            Touch += ChartV01_Touch;
            
            GrayPaint.Color = Android.Graphics.Color.LightGray;
            GrayPaint.SetStyle(Paint.Style.Fill);
            GrayPaint.StrokeWidth = 1;

            GrayPaint2.Color = Android.Graphics.Color.Gray;
            GrayPaint2.SetStyle(Paint.Style.Fill);
            GrayPaint2.StrokeWidth = 1;

            GrayPaint3.Color = Android.Graphics.Color.Gray;
            GrayPaint3.SetStyle(Paint.Style.Stroke);
            GrayPaint3.StrokeWidth = 1;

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

            DataRange.XMin = 0;
            DataRange.XMax = 100;
            DataRange.YMin = 0;
            DataRange.YMax = 100;
            DataRange.XScaleLabelInterval = 10;
            DataRange.YScaleLabelInterval = 10;
            DataRange.XScaleLinesInterval = 10;
            DataRange.YScaleLinesInterval = 10;


            // Set after DataRange so the bar X values use the 0..100 range. 20 bars give X = 0, 5,
            // 10, ..., 95.
            NoOfParts = 20;
            FontSize = 10;

            // The font size is passed as an int value, so a later FontSize change does not reach
            // the cursor label paint.
            PointCursor = new PointCursorClass(FontSize);

            // With FontSize 10 this gives a 15 dip top margin, 25 bottom, 20 right and 5 left.
            YmariginHi = (int)(FontSize*1.5);
            YmariginLo = (int)(FontSize*2.5);
            XmariginRight = FontSize*2;
            XmariginLeft = 5;


        }
        # endregion
        # region Private functions
        /// <summary>
        /// Converts pixels to dip by dividing by the display density and truncating. For example,
        /// 300 px at density 2.0 gives 150.
        /// </summary>
        int Px2Dip(int Px)
        {
            return (int)(Px / Context.Resources.DisplayMetrics.Density);
        }
        int Px2Dip(float Px)
        {
            return (int)(Px / Context.Resources.DisplayMetrics.Density);
        }
        /// <summary>
        /// View size in dip, matching the density-scaled canvas that OnDraw draws on.
        /// </summary>
        int ControlWidth { get{	return Px2Dip(Width);}}
        int ControlHeight {	get{ return Px2Dip(Height);}}

        /// <summary>
        /// Only a Move event updates the stored position and triggers a redraw. Down only toggles
        /// TouchSwitch.
        /// </summary>
        void ChartV01_Touch(object sender, TouchEventArgs e)
        {
            if (e.Event.Action==MotionEventActions.Down) TouchSwitch = !TouchSwitch; 

            // Runs for every event while TouchSwitch is true, so the parent, for example a scroll
            // view, keeps passing the drag to this view.
            if (TouchSwitch) Parent.RequestDisallowInterceptTouchEvent(true);

            if(e.Event.Action==MotionEventActions.Move)
            {
                // Only the first pointer is read. Its pixel position is converted to dip to match
                // the drawing coordinates.
                this.MouseX = Px2Dip(e.Event.GetX(0));
                this.MouseY = Px2Dip(e.Event.GetY(0));

                MouseMove?.Invoke(this, new EventArgs());
                Refresh();
            }
        }

        /// <summary>
        /// Draws a rectangle whose four corners are cut diagonally by `corner` units, making an
        /// eight-point closed path. The paint decides whether it is filled or outlined.
        /// </summary>
        void DrawArcRect(Canvas c, Paint paint, int x, int y, int width, int height, int corner)
        {
            int xw = x + width;
            int yh = y + height;

            Android.Graphics.Path path = new Android.Graphics.Path();

            // Points run clockwise from the left edge just below the top-left cut: top edge, right
            // edge, bottom edge, left edge.
            Point[] p = new Point[8];
            for (int h = 0; h < p.Length; h++) p[h] = new Point();

            p[0].X = x;
            p[0].Y = y + corner;

            p[1].X = x + corner;
            p[1].Y = y;

            p[2].X = xw - corner;
            p[2].Y = y;

            p[3].X = xw;
            p[3].Y = y + corner;

            p[4].X = xw;
            p[4].Y = yh - corner;

            p[5].X = xw - corner;
            p[5].Y = yh;

            p[6].X = x + corner;
            p[6].Y = yh;

            p[7].X = x;
            p[7].Y = yh - corner;

            // The last LineTo returns to the first point so the outline is closed on all sides.
            path.MoveTo(p[0].X, p[0].Y);
            path.LineTo(p[1].X, p[1].Y);
            path.LineTo(p[2].X, p[2].Y);
            path.LineTo(p[3].X, p[3].Y);
            path.LineTo(p[4].X, p[4].Y);
            path.LineTo(p[5].X, p[5].Y);
            path.LineTo(p[6].X, p[6].Y);
            path.LineTo(p[7].X, p[7].Y);
            path.LineTo(p[0].X, p[0].Y);

            c.DrawPath(path, paint);
        }
        /// <summary>
        /// Outline variant, using a new 1-unit stroke paint in the given colour.
        /// </summary>
        void DrawArcRect(Canvas c, Android.Graphics.Color color, int x, int y, int width, int height, int corner)
        {
            Paint paint = new Paint();
            paint.Color = color;
            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = 1;

            DrawArcRect(c, paint, x, y, width, height, corner);
        }
        /// <summary>
        /// Filled variant, using a new fill paint in the given colour.
        /// </summary>
        void DrawFillArcRect(Canvas c, Android.Graphics.Color FillColor, int x, int y, int width, int height, int corner)
        {
            Paint paint = new Paint();
            paint.Color = FillColor;
            paint.SetStyle(Paint.Style.Fill);
            paint.StrokeWidth = 1;

            DrawArcRect(c, paint, x, y, width, height, corner);
        }

        /// <summary>
        /// Returns the width and height of the text's bounding box from GetTextBounds. For null
        /// text it returns a fixed 3 by 3 size, so the layout code can still add the widths.
        /// </summary>
        public static SizeF MeasureString(String str, Paint paint)
        {
            Rect bounds = new Rect();

            if (str != null)
            {
                paint.GetTextBounds(str, 0, str.Length, bounds);
            }
            else
            {
                bounds.Top = 0;
                bounds.Bottom = 3;
                bounds.Left = 0;
                bounds.Right = 3;
            }

            return new SizeF(bounds.Width(), bounds.Height());

        }

        # endregion
        # region Public Functions
        /// <summary>
        /// Only marks the view invalid. Android calls OnDraw later on the UI thread.
        /// </summary>
        public void Refresh()
        {
            Invalidate();
        }
        /// <summary>
        /// Stores a bar value and derives its colour. Returns false, changing nothing, when
        /// position is outside the bar array.
        /// </summary>
        public bool SetValue(int position, float Value)
        {
            if ((position >= 0) && (position < ChartData.Length))
            {
                ChartData[position].Y = Value;

                // Brightness scales with the value as a share of YDataMax, clamped to 0..255. With
                // Value 50 and YDataMax 100, a = 127.
                int a = (int)(255 * (Value / YDataMax));
                if (a > 255) a = 255;
                if (a < 0) a = 0;

                // Red gets a, green gets two thirds of a, blue stays 100. For a = 127 this is
                // (127, 84, 100), so higher bars come out warmer and lighter.
                ChartData[position].color = Color.Argb(255, ((3 * a) / 3), ((2 * a) / 3), 100);
                return true;
            }
            else
            {
                return false;
            }
        }
        # endregion
        # region Public Properties
        /// <summary>
        /// Setting this replaces the bar array, dropping all stored Y values and colours.
        /// </summary>
        public int NoOfParts
        {
            set
            {
                noOfParts = value;
                ChartData = new SeriesDataStruct[noOfParts];
                for (int i = 0; i < noOfParts; i++)
                {
                    // Bars split the X range into equal steps using the range at the time of
                    // setting. With 0..100 and 20 bars, bar i starts at 5*i. Set the X range
                    // before NoOfParts for the positions to follow it.
                    ChartData[i].X = DataRange.XMin + i * (DataRange.XMax - DataRange.XMin) / NoOfParts;
                }
            }
            get
            {
                return noOfParts;
            }
        }



        public float XDataMin
        {
            get
            {
                return DataRange.XMin;
            }
            set
            {
                DataRange.XMin = value;

            }
        }
        public float XDataMax
        {
            get
            {
                return DataRange.XMax;
            }
            set
            {
                // A maximum at or below the minimum becomes minimum + 10. This keeps the range
                // positive for the divisions in OnDraw, but only checks against the current
                // minimum, so set XDataMin first.
                DataRange.XMax = value;
                if (DataRange.XMax <= XDataMin) DataRange.XMax = XDataMin + 10;
            }
        }
        public float YDataMin
        {
            get
            {
                return DataRange.YMin;
            }
            set
            {
                DataRange.YMin = value;

            }
        }
        public float YDataMax
        {
            get
            {
                return DataRange.YMax;
            }
            set
            {
                // Same rule as the X maximum: a maximum not above YDataMin becomes YDataMin + 10.
                DataRange.YMax = value;
                if (DataRange.YMax <= YDataMin) DataRange.YMax = YDataMin + 10;
            }
        }

        public float XScaleLinesInterval
        {
            get
            {
                return DataRange.XScaleLinesInterval;
            }
            set
            {
                // Zero becomes 2 because OnDraw steps through the scale by this amount, and a zero
                // step would never reach the end of the range.
                DataRange.XScaleLinesInterval = value;
                if (value == 0) DataRange.XScaleLinesInterval = 2;
            }
        }
        public float XScaleLabelInterval
        {
            get
            {
                return DataRange.XScaleLabelInterval;
            }
            set
            {
                DataRange.XScaleLabelInterval = value;
                if (value == 0) DataRange.XScaleLabelInterval = 2;
            }
        }
        public float YScaleLinesInterval
        {
            get
            {
                return DataRange.YScaleLinesInterval;
            }
            set
            {
                DataRange.YScaleLinesInterval = value;
                if (value == 0) DataRange.YScaleLinesInterval = 2;
            }
        }
        public float YScaleLabelInterval
        {
            get
            {
                return DataRange.YScaleLabelInterval;
            }
            set
            {
                DataRange.YScaleLabelInterval = value;
                if (value == 0) DataRange.YScaleLabelInterval = 2;
            }
        }

        public string XaxisLabel
        {
            set
            {
                xaxisLabel = value;
            }
            get
            {
                return xaxisLabel;
            }
        }
        public string YaxisLabel
        {
            set
            {
                yaxisLabel = value;
            }
            get
            {
                return yaxisLabel;
            }
        }


        public string XaxisUnits
        {
            set
            {
                xaxisUnits = value;
            }
            get
            {
                return xaxisUnits;
            }
        }
        public string XaxisFromat
        {
            set
            {
                xaxisFromat = value;
            }
            get
            {
                return xaxisFromat;
            }
        }


        public string YaxisUnits
        {
            set
            {
                yaxisUnits = value;
            }
            get
            {
                return yaxisUnits;
            }
        }
        public string YaxisFromat
        {
            set
            {
                yaxisFromat = value;
            }
            get
            {
                return yaxisFromat;
            }
        }

        /// <summary>
        /// Updates the size of the three chart font paints together. Margins and the cursor paint
        /// keep the values taken in the constructor.
        /// </summary>
        public int FontSize
        {
            set
            {
                _fontSize = value;
                fontPaintLeft.TextSize = value;
                fontPaintRight.TextSize = value;
                fontPaintCenter.TextSize = value;
            }

            get
            {
                return _fontSize;
            }
        }
        # endregion
        # region Data Structure
        /// <summary>
        /// One bar: X is its left edge in data units, Y its height value, and color the fill set by
        /// SetValue.
        /// </summary>
        public struct SeriesDataStruct
        {
            public float X;
            public float Y;
            public Color color;
        };
        /// <summary>
        /// Position and paints for the touch cursor. XPoint and YPoint are in dip and are set by
        /// OnDraw when a bar is under the touch point.
        /// </summary>
        public class PointCursorClass
        {
            public int XPoint;
            public int YPoint;
            public float XData;
            public float YData;
            public Paint LabelFontPaint;
            /// <summary>
            /// Maps the label paint's text alignment to and from the StringFormat values: Center to
            /// Center, Right to Far, anything else to Near. Other values leave the alignment
            /// unchanged.
            /// </summary>
            public ChartV01Namespace.ChartV01.StringFormat LabelFormat
            {
                get
                {
                    if (LabelFontPaint.TextAlign == Paint.Align.Center)
                       return  ChartV01Namespace.ChartV01.StringFormat.Center;
                    else
                    if (LabelFontPaint.TextAlign == Paint.Align.Right)
                        return ChartV01Namespace.ChartV01.StringFormat.Far;
                    else
                        return ChartV01Namespace.ChartV01.StringFormat.Near;
                }
                set
                {
                    switch (value)
                    {
                        case ChartV01Namespace.ChartV01.StringFormat.Far:
                            LabelFontPaint.TextAlign = Paint.Align.Right;
                            break;

                        case ChartV01Namespace.ChartV01.StringFormat.Center:
                            LabelFontPaint.TextAlign = Paint.Align.Center;
                            break;

                        case ChartV01Namespace.ChartV01.StringFormat.Near:
                            LabelFontPaint.TextAlign = Paint.Align.Left;
                            break;

                        default:
                            break;

                    }
                }
            }
            /// <summary>
            /// With PointCursorEnabled, OnDraw draws the crosshair and label only when this is
            /// true.
            /// </summary>
            public bool Visibled =  true;
            public Paint CursorPaint = new Paint();


            /// <summary>
            /// The cursor paint is a dashed stroke (7 on, 3 off). The label paint is bold fill text
            /// at the given size.
            /// </summary>
            public PointCursorClass(int FontSize)
            {
                CursorPaint.Color = Android.Graphics.Color.Blue;
                CursorPaint.StrokeWidth = 1;
                LabelFontPaint = new Paint()
                {
                    StrokeWidth = 1,
                    TextSize = FontSize,
                    FakeBoldText = true,
                    TextAlign = Paint.Align.Left,
                };
                LabelFontPaint.SetStyle(Paint.Style.Fill);

                CursorPaint.SetStyle(Paint.Style.Stroke);
                CursorPaint.SetPathEffect(new DashPathEffect(new float[] { 7, 3 }, 0));
            }
            /// <summary>
            /// Recolours the one shared label paint and returns it. Each DrawText therefore uses
            /// the colour set just before it.
            /// </summary>
            public Paint GetLabelFontPaint (Android.Graphics.Color color)
            {
                LabelFontPaint.Color = color;
                return LabelFontPaint;
            }
        }
        #endregion
        # region On Draw
        /// <summary>
        /// Draws, in order, the grid, the border lines, the X labels, the Y labels, the axis
        /// titles, the bars, and last the cursor, so later items paint over earlier ones.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            
            float density = Context.Resources.DisplayMetrics.Density;
            // After scaling, one canvas unit is one dip, which is why every size here uses dip
            // values.
            canvas.Scale(density, density);

            DataRangeChart = DataRange;

            // With a 360 dip wide view and margins 5 and 20, the plot area is 335 dip wide.
            ChartWidth = ControlWidth - (XmariginLeft + XmariginRight);
            ChartHeight = ControlHeight-(YmariginHi + YmariginLo);

            // Integer division gives each bar's drawn width in whole dip, at least 1. For example,
            // 335 / 20 = 16, so bars can leave a small gap at the right end.
            float xr = ChartWidth / NoOfParts;
            if (xr < 1) xr = 1;

            {   // x scale lines
                float xscalr = DataRangeChart.XMin;

                // Vertical grid lines from XMin in XScaleLinesInterval steps while at or below
                // XMax, each mapped linearly into the plot width. With 0..100 and step 10 that is
                // 11 lines.
                while (xscalr <= DataRangeChart.XMax)
                {
                    canvas.DrawLine((float)(int)(XmariginLeft + ChartWidth * (xscalr - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), (float)(YmariginHi),
                     (float)(int)(XmariginLeft + ChartWidth * (xscalr - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin))
                        , (float)(ControlHeight - YmariginLo), GrayPaint);

                    xscalr += DataRangeChart.XScaleLinesInterval;
                }

                // Always draws the right border, even when the steps do not land exactly on XMax.
                canvas.DrawLine(
                    (float)(XmariginLeft + ChartWidth),
                    (float)(YmariginHi),
                    (float)(XmariginLeft + ChartWidth),
                    (float)(ControlHeight - YmariginLo), GrayPaint);
            }

            {   //x line start
                // Darker border lines at XMin and XMax, drawn over the light grid lines at the
                // same positions.
                float xscale = DataRangeChart.XMin;
                canvas.DrawLine((float)(int)(XmariginLeft + ChartWidth * (xscale - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), (float)(YmariginHi),
                    (float)(int)(XmariginLeft + ChartWidth * (xscale - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin))
                        , (float)(ControlHeight - YmariginLo), GrayPaint2);
            }
            {
                // x line end
                float xscale = DataRangeChart.XMax;
                canvas.DrawLine((float)(int)(XmariginLeft + ChartWidth * (xscale - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin)), (float)(YmariginHi),
                    (float)(int)(XmariginLeft + ChartWidth * (xscale - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin))
                        , (float)(ControlHeight - YmariginLo), GrayPaint2);
            }

            {   // x scale text
                // Scale labels sit centred under their grid positions, 3 dip above the bottom of
                // the view.
                float xscalr = DataRangeChart.XMin;
                while (xscalr <= DataRangeChart.XMax)
                {
                    canvas.DrawText(xscalr.ToString(xaxisFromat) + xaxisUnits,
                        (float)(int)(XmariginLeft + ChartWidth * (xscalr - DataRangeChart.XMin) / (DataRangeChart.XMax - DataRangeChart.XMin))
                        , ControlHeight - 3, fontPaintCenter);

                    xscalr += DataRangeChart.XScaleLabelInterval;
                }
            }   // x scale text end

            {   // y scale lines

                // Horizontal grid lines go from YMax down to YMin. Each value maps to ChartHeight
                // + YmariginHi - ChartHeight * (value - YMin) / range, so YMax lands on the top
                // margin and YMin on the bottom of the plot.
                float yscale = DataRangeChart.YMax;
                while (yscale >= DataRangeChart.YMin)
                {
                    canvas.DrawLine(
                        (float)(XmariginLeft),
                        (float)(int)(ChartHeight + YmariginHi
                        - ChartHeight * (yscale - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
                        (float)(XmariginLeft + ChartWidth),
                        (float)(int)(ChartHeight + YmariginHi
                        - ChartHeight * (yscale - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
                        GrayPaint);

                    yscale -= DataRangeChart.YScaleLinesInterval;
                }

                // Always draws the baseline at the bottom of the plot area.
                canvas.DrawLine((float)XmariginLeft,
                      (float)(YmariginHi + ChartHeight),
                      (float)(XmariginLeft + ChartWidth),
                      (float)(YmariginHi + ChartHeight), GrayPaint);
            }

            {   // y line start
                // Darker border lines at YMax (top) and YMin (bottom) of the plot.
                float yscale = this.DataRangeChart.YMax;

                canvas.DrawLine((float)XmariginLeft,
                    (float)(int)(ChartHeight + YmariginHi
                    - ChartHeight * (yscale - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
                    (float)(XmariginLeft + ChartWidth),
                    (float)(int)(ChartHeight + YmariginHi
                    - ChartHeight * (yscale - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
                    GrayPaint2);
            }
            {   //  y line end

                float yscale = this.DataRangeChart.YMin;

                canvas.DrawLine((float)XmariginLeft,
                    (float)(int)(ChartHeight + YmariginHi
                    - ChartHeight * (yscale - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
                    (float)(XmariginLeft + ChartWidth),
                    (float)(int)(ChartHeight + YmariginHi
                    - ChartHeight * (yscale - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
                    GrayPaint2);
            } 

            {   // y scale text
                // Labels are right-aligned 3 dip left of the plot, and shifted down by half their
                // text height so they are centred on their grid lines.
                float yscale = DataRangeChart.YMax;
                while (yscale >= DataRangeChart.YMin)
                {
                    string text = yscale.ToString(YaxisFromat) + YaxisUnits;
                    SizeF sf = MeasureString(text, this.fontPaintRight);
                    int w = (int)sf.Width;
                    int h = (int)sf.Height;
                    // When a label is wider than the left margin minus 7, the margin is widened to
                    // fit and a redraw is requested. The grid in this pass already used the old
                    // margin, so the next pass draws with the wider one. For example, a 25 dip
                    // label makes the margin 32.
                    if (w > (XmariginLeft - 7))
                    {
                        XmariginLeft = w + 7;
                        this.Invalidate();
                    }
                    canvas.DrawText(text,
                        XmariginLeft - 3,
                        h / 2 + (int)(ChartHeight + YmariginHi
                        - ChartHeight * (yscale - DataRangeChart.YMin) / (DataRangeChart.YMax - DataRangeChart.YMin)),
                        fontPaintRight);

                    yscale -= DataRangeChart.YScaleLabelInterval;
                }
            }

            // The X title sits right-aligned near the right edge, one font size above the scale
            // labels. The Y title sits at the top left of the plot.
            canvas.DrawText(XaxisLabel, ControlWidth - 7, (ControlHeight - 5 - FontSize), fontPaintRight);
            canvas.DrawText(YaxisLabel, XmariginLeft, FontSize / 2 + 3, fontPaintLeft);

            // Each bar's top left corner comes from its X and Y values. Its bottom is the plot row
            // of max(YMin, 0), so bars grow from zero when zero is inside the range.
            foreach (SeriesDataStruct ssd in ChartData)
            {
                float dXRange = DataRangeChart.XMax - DataRangeChart.XMin;
                float dYRange = DataRangeChart.YMax - DataRangeChart.YMin;

                float ez = 1.0f;
                // Bar step in data units, taken from the first two bars. The cursor label uses it
                // to show the range a bar covers.
                if (ChartData.Length > 1) ez = ChartData[1].X - ChartData[0].X;

                float x0 = XmariginLeft + (int)Math.Round((float)(ChartWidth * ((ssd.X - DataRangeChart.XMin) / dXRange)));
                // With YMin 0, YMax 100, ChartHeight 200 and a top margin of 15, a value of 40
                // gives y0 = 15 + round(200 * 60 / 100) = 135.
                float y0 = YmariginHi + (int)Math.Round((float)(ChartHeight * ((DataRangeChart.YMax - ssd.Y) / dYRange)));
                // Keeps the corner from going above the view or left of it, and no further right
                // than the view width plus the left margin, or lower than the plot bottom.
                if (x0 < 0) x0 = 0;
                if (x0 > XmariginLeft + ControlWidth) x0 = XmariginLeft + ControlWidth;
                if (y0 < 0) y0 = 0;
                if (y0 > YmariginHi + ChartHeight) y0 = YmariginHi + ChartHeight;

                Paint BarPaint = new Paint() { Color = (Android.Graphics.Color)(ssd.color) };
                BarPaint.SetStyle(Paint.Style.Fill);
                // Height is the baseline row minus y0. In the example above the baseline is 15 +
                // 200 = 215, so the bar spans 135 to 215.
                canvas.DrawRect(x0, y0,
                    x0 + xr, y0 + (YmariginHi + (int)Math.Round((double)(ChartHeight * ((DataRangeChart.YMax - Math.Max(DataRangeChart.YMin, 0f)) / dYRange))) - y0), BarPaint);

                // The same rectangle again with the stroked grey paint, which outlines the bar.
                canvas.DrawRect(x0, y0,
                    x0 + xr, y0 + (YmariginHi
                    + (int)Math.Round((double)(ChartHeight * ((DataRangeChart.YMax - Math.Max(DataRangeChart.YMin, 0f)) / dYRange))) - y0), GrayPaint3);


                // The bar whose drawn span contains MouseX sets the cursor at its top centre. When
                // spans touch, the later bar in the loop wins.
                if (MouseX >= x0 && MouseX <= x0 + xr)
                {
                    PointCursor.XPoint = (int)(x0 + xr / 2);
                    PointCursor.YPoint = (int)(y0);

                    // For example, with X label "PV", a bar at 10 and a step of 5, this reads "PV:
                    // 10.0 ÷ 15.0%".
                    CursorLabel1 = XaxisLabel + ": " + (ssd.X).ToString("0.0") + " ÷ " + (ssd.X + ez).ToString("0.0") + XaxisUnits;
                    CursorLabel2 = YaxisLabel + ": " + (ssd.Y).ToString("0.0") + " " + YaxisUnits;
                }
            }
            // The cursor is drawn at the last stored point, which stays where it was when no bar
            // matched the touch.
            if (PointCursorEnabled && PointCursor.Visibled)
            {

                try
                {
                    canvas.DrawLine(PointCursor.XPoint - 13, (int)PointCursor.YPoint, (int)PointCursor.XPoint + 13, (int)PointCursor.YPoint, PointCursor.CursorPaint);
                    canvas.DrawLine((float)PointCursor.XPoint, (float)PointCursor.YPoint - 13, (float)PointCursor.XPoint, (float)PointCursor.YPoint + 13, PointCursor.CursorPaint);
                }
                catch
                { }


                int x = 0, label1y=0, label2y=0;

                // Right of centre, the label is right-aligned 7 dip left of the cursor. Otherwise
                // it is left-aligned 7 dip to its right, which keeps the label inside the view.
                if (PointCursor.XPoint > ControlWidth/2)
                {
                    x = PointCursor. XPoint-7;
                    PointCursor.LabelFontPaint.TextAlign = Paint.Align.Right;
                }
                else
                {
                    x = PointCursor.XPoint + 7;
                    PointCursor.LabelFontPaint.TextAlign = Paint.Align.Left;
                }

                if (PointCursor.YPoint > ControlHeight / 2)
                {
                    label2y = PointCursor.YPoint- 7;
                    label1y = label2y - (int)(1.5 * FontSize);

                }
                else
                {
                     label1y = PointCursor.YPoint+7+ FontSize;
                    label2y = label1y + (int)(1.5 * FontSize);
                }

                SizeF SizeL1f1 = MeasureString(CursorLabel1, PointCursor.LabelFontPaint);
                SizeF SizeL2f1 = MeasureString(CursorLabel2, PointCursor.LabelFontPaint);

                SizeF SizeL1f2 = MeasureString(CursorLabel11, PointCursor.LabelFontPaint);
                SizeF SizeL2f2 = MeasureString(CursorLabel21, PointCursor.LabelFontPaint);

                // Box width is the wider of the two label rows, each row being the main text plus
                // the extra text plus one font size of gap.
                int L1w = (int)(SizeL1f1.Width + SizeL1f2.Width + FontSize);
                int L2w = (int)(SizeL2f1.Width + SizeL2f2.Width + FontSize);
                int Lw = L1w;
                if (L2w > L1w) Lw = L2w;

                int L1h = (int)(SizeL1f1.Height);
                if(SizeL1f2.Height>SizeL1f1.Height) L1h= (int)(SizeL1f2.Height);

                int lx0 = 0;
                int ly0 = 0;
                int lx1 = 3;
                int ly1 = 3;

                // Left-aligned, the box extends right from x. Right-aligned, it extends left from
                // x by the same width.
                if (PointCursor.LabelFontPaint.TextAlign == Paint.Align.Left)
                {
                    lx0 = x - 3;
                    ly0 = label1y - L1h - 3;
                    lx1 = x + Lw + 3;
                    ly1 = label2y + 3;

                }
                else
                {
                    lx0 = x - Lw-3;
                    ly0 = label1y - L1h - 3;
                    lx1 = x+3;
                    ly1 =label2y + 3;

                }

                // The box is filled first, then outlined, then the text is drawn over it. Nothing
                // is drawn when both main lines are null.
                if (CursorLabel1 != null || CursorLabel2 != null)
                {
                    DrawFillArcRect(canvas, LabelBackColor, lx0, ly0, lx1 - lx0, ly1 - ly0,2);
                    DrawArcRect(canvas, Android.Graphics.Color.DarkBlue, lx0, ly0, lx1 - lx0, ly1 - ly0,2);

                    // Left-aligned, each main text starts at x, and its extra text follows one
                    // font size after the main text's width.
                    if (PointCursor.LabelFontPaint.TextAlign == Paint.Align.Left)
                    {
                        if (CursorLabel1 != null)
                            canvas.DrawText(CursorLabel1, x, label1y, PointCursor.GetLabelFontPaint (CursorLabel1Color));
                        if (CursorLabel2 != null)
                            canvas.DrawText(CursorLabel2, x, label2y, PointCursor.GetLabelFontPaint(CursorLabel2Color));

                        if (CursorLabel11 != null)
                            canvas.DrawText(CursorLabel11, x + SizeL1f1.Width + FontSize, label1y, PointCursor.GetLabelFontPaint(CursorLabel11Color));
                        if (CursorLabel21 != null)
                            canvas.DrawText(CursorLabel21, x + SizeL2f1.Width + FontSize, label2y, PointCursor.GetLabelFontPaint(CursorLabel21Color));

                    }
                    else
                    {
                        // Right-aligned, the extra texts end at x, and the main texts end one font
                        // size before them, so each row still reads main then extra from left to
                        // right.
                        if (CursorLabel11 != null)
                            canvas.DrawText(CursorLabel11, x , label1y, PointCursor.GetLabelFontPaint(CursorLabel11Color));
                        if (CursorLabel21 != null)
                            canvas.DrawText(CursorLabel21, x, label2y, PointCursor.GetLabelFontPaint(CursorLabel21Color));

                        if (CursorLabel1 != null)
                            canvas.DrawText(CursorLabel1, x - SizeL1f2.Width - FontSize, label1y, PointCursor.GetLabelFontPaint(CursorLabel1Color));
                        if (CursorLabel2 != null)
                            canvas.DrawText(CursorLabel2, x - SizeL2f2.Width-FontSize, label2y, PointCursor.GetLabelFontPaint(CursorLabel2Color));

                    }

                }

            }

        }
        #endregion

    }
}
