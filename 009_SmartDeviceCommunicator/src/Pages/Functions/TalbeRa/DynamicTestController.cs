/*
 * Builds and drives the screen for a step-style test that plots SP, PV and optional PP traces and
 * shows overshoot results. The constructor creates range-validated input entries, Start/Stop
 * buttons and series checkboxes. View() then creates the chart series and returns the full
 * scrolling layout. The caller handles OnStartClick, reads the Test* properties, sizes the series
 * with DynamicTestChartLength and fills points by index. It then calls DynamicTestChartRefresh and
 * finally ResultsUpdate. Checkbox handlers and chart mouse moves change which series and cursor
 * labels are shown, and all of them share the three series fields.
 */
using System;
using System.Globalization;
using System.Linq;
using ChartV01Namespace;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Hart;
using Hart.TalbeRa;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Controls;
using Android.Graphics;
using Color = Android.Graphics.Color;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
  /// <summary>
  /// Holds every control and chart series the page shows. Callers work through events, float
  /// properties and index-based setters rather than touching the controls.
  /// </summary>
  public class DynamicTestController
    {
        #region Initial Chart

        /// <summary>
        /// Member variables of a Chart class
        /// </summary>
        private ChartV01 DiagnosticChart;
        /// <summary>
        /// The three series stay null until View() runs InitializeDiagnosticChart. The checkbox
        /// handlers, data setters and label refresh therefore depend on View() having been called
        /// first.
        /// </summary>
        private ChartV01.SeriesClass StepResponseSeriesSP;                  //result SP
        private ChartV01.SeriesClass StepResponseSeriesPV;                  //result PV
        ChartV01.SeriesClass StepResponseSeriesPP;                          //result PP
        /// <summary>
        /// Each checkbox's state is copied into a series Hide flag or the cursor setting by the
        /// handlers below. PV and SP start checked; PP starts unchecked and hidden.
        /// </summary>
        CheckBox PvEnableBox;
        CheckBox SpEnableBox;
        CheckBox PPEnableBox;
        CheckBox CursorEnableBox;

        #endregion

        #region Initial UI
        
        /// <summary>
        /// Each input entry gets a validation behavior in the constructor, and the Test* properties
        /// parse its current text.
        /// </summary>
        readonly Entry BeginValue;
        readonly Entry EndValue;
        readonly Entry StepValue;
        readonly Entry TimeStep;
        Label PP_Label;
        /// <summary>
        /// Read-only outputs written only by ResultsUpdate. They start empty, so nothing shows
        /// until a test reports.
        /// </summary>
        readonly Entry _RiseMaxOvershoot;
        readonly Entry _FallMaxOvershoot;
        readonly Entry _RiseAvgOvershoot;
        readonly Entry _FallAvgOvershoot;
        /// <summary>
        /// Clicks are routed through StartBtn_Clicked and StopBtn_Clicked to the public events.
        /// </summary>
        readonly Button StartBtn;
        readonly Button StopBtn;

        #endregion

        #region Initial event

         /// <summary>
        /// StartBtnEvent
        /// </summary>
        public event EventHandler OnStartClick;

        /// <summary>
        /// StopBtnEvent
        /// </summary>
        public event EventHandler OnStopClick;
       
        #endregion

        #region Public Property

        /// <summary>
        /// Reads the entry text on every access. Start does nothing while an entry fails the range
        /// checks set up in the constructor, so a started test reads only text they accepted.
        /// </summary>
        public float TestBeginValue
        {
            get
            {
                return float.Parse(BeginValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Parsed the same way as TestBeginValue. The 0 to 100 check applies to this entry on its
        /// own, with no comparison to the begin value.
        /// </summary>
        public float TestEndValue
        {
            get
            {
                return float.Parse(EndValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Validation accepts 1 to 100 inclusive, so text that passed it never yields a step of
        /// zero.
        /// </summary>
        public float TestStepValue
        {
            get
            {
                return float.Parse(StepValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Validation accepts 2 to 30 inclusive; for example "1" and "31" are both refused.
        /// </summary>
        public float TestTimeStep
        {
            get
            {
                return float.Parse(TimeStep.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Write-only and posted to the main thread, so it can be set from a worker thread. It
        /// shows or hides the PP checkbox and its label together and leaves IsChecked and the PP
        /// series' Hide flag as they are.
        /// </summary>
        public bool PressureSensorEnabled
        {
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    PPEnableBox.IsEnabled = value;
                    PPEnableBox.IsVisible = value;
                    PP_Label.IsVisible = value;
                });
            }
        }
        #endregion

     

        #region Public Method
        
        /// <summary>
        /// Builds controls and wires their handlers but creates no chart series; those come from
        /// View().
        /// </summary>
        public DynamicTestController()
        {
             PvEnableBox = new CheckBox();
             SpEnableBox = new CheckBox();
             PPEnableBox = new CheckBox();
             CursorEnableBox = new CheckBox();

             // The default texts 0, 100, 10 and 10 each fall inside their entry's range, so Start
             // is accepted before any edit.
             BeginValue = new NumericTextBox
                 {
                     Text = "0",
                     VerticalOptions = LayoutOptions.Center,
                     HorizontalOptions = LayoutOptions.FillAndExpand,
                     Keyboard = Keyboard.Numeric
                 };
             // TryParse leaves value at 0 on failure, so valueCorrect is what rejects unparsable
             // text such as "abc". "150" parses but fails the inclusive 0 to 100 range. The text
             // goes through ToInvariant exactly as in the getters, so validation and reading treat
             // the same text as a number.
             BeginValue.Behaviors.Add(new CustomValidationBehavior(
                   s =>
                   {
                       float value;
                       bool valueCorrect = float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
                       bool valueInRange = value >= 0 && value <= 100;
                       return valueCorrect && valueInRange;
                   }
               ));
             EndValue = new NumericTextBox
                 {
                     Text = "100",
                     VerticalOptions = LayoutOptions.Center,
                     HorizontalOptions = LayoutOptions.FillAndExpand,
                     Keyboard = Keyboard.Numeric
                 };
             EndValue.Behaviors.Add(new CustomValidationBehavior(
                  s =>
                  {
                      float value;
                      bool valueCorrect = float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
                      bool valueInRange = value >= 0 && value <= 100;
                      return valueCorrect && valueInRange;
                  }
              ));
             StepValue = new NumericTextBox
                 {
                     Text = "10",
                     VerticalOptions = LayoutOptions.Center,
                     HorizontalOptions = LayoutOptions.FillAndExpand,
                     Keyboard = Keyboard.Numeric
                 };
             // The lower bound here is 1 rather than 0.
             StepValue.Behaviors.Add(new CustomValidationBehavior(
                   s =>
                   {
                       float value;
                       bool valueCorrect = float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
                       bool valueInRange = value >= 1 && value <= 100;
                       return valueCorrect && valueInRange;
                   }
               ));
             TimeStep = new NumericTextBox
                 {
                     Text = "10",
                     VerticalOptions = LayoutOptions.Center,
                     HorizontalOptions = LayoutOptions.FillAndExpand,
                     Keyboard = Keyboard.Numeric
                 };
             TimeStep.Behaviors.Add(new CustomValidationBehavior(
                   s =>
                   {
                       float value;
                       bool valueCorrect = float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
                       bool valueInRange = value >= 2 && value <= 30;
                       return valueCorrect && valueInRange;
                   }
               ));
             // Kept as a field rather than built inline so that PressureSensorEnabled can hide it
             // along with the PP checkbox.
             PP_Label= new Label
             {
                 Text = "PP",
                 VerticalOptions = LayoutOptions.Center,
                 Margin = new Thickness(5, 5, 0, 5)
             };
             // Result boxes are read-only and have no numeric keyboard, because only ResultsUpdate
             // writes them.
             _RiseMaxOvershoot = new NumericTextBox
             {
                 Text = string.Empty,
                 IsReadOnly = true,
                 VerticalOptions = LayoutOptions.Center,
                 HorizontalOptions = LayoutOptions.FillAndExpand
             };
             _FallMaxOvershoot = new NumericTextBox
             {
                 Text = string.Empty,
                 IsReadOnly = true,
                 VerticalOptions = LayoutOptions.Center,
                 HorizontalOptions = LayoutOptions.FillAndExpand
             };
             _RiseAvgOvershoot = new NumericTextBox
             {
                 Text = string.Empty,
                 IsReadOnly = true,
                 VerticalOptions = LayoutOptions.Center,
                 HorizontalOptions = LayoutOptions.FillAndExpand
             };
             _FallAvgOvershoot = new NumericTextBox
             {
                 Text = string.Empty,
                 IsReadOnly = true,
                 VerticalOptions = LayoutOptions.Center,
                 HorizontalOptions = LayoutOptions.FillAndExpand
             };
            StartBtn= new Button
            {
                Text = AppResources.Start,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            StopBtn= new Button
            {
                Text = AppResources.Stop,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // The chart is created only when the Android application context is non-null.
            var context = Android.App.Application.Context;
            if (context != null)
            {
                DiagnosticChart = new ChartV01(context);
             }

             StartBtn.Clicked += StartBtn_Clicked;
             StopBtn.Clicked += StopBtn_Clicked;

             // PP stays hidden until PressureSensorEnabled is set to true.
             PPEnableBox.IsEnabled = false;
             PPEnableBox.IsVisible = false;
             PP_Label.IsVisible = false;

             // Initial checked states are set before the handlers below are attached. If the order
             // were reversed, changing SP and PV to checked would run handlers while the series
             // fields are still null.
             PvEnableBox.IsChecked = true;
             SpEnableBox.IsChecked = true;
             PPEnableBox.IsChecked = false;

             PvEnableBox.CheckedChanged += PvEnableBox_CheckedChanged;
             SpEnableBox.CheckedChanged += SpEnableBox_CheckedChanged;
             PPEnableBox.CheckedChanged += PPEnableBox_CheckedChanged;
             CursorEnableBox.CheckedChanged+=CursorEnableBox_CheckedChanged;
        }

        /// <summary>
        /// Lays out label/checkbox pairs in one horizontal row. It reuses the checkbox and PP label
        /// fields, so what appears here is the state the handlers and PressureSensorEnabled act on.
        /// </summary>
        public View ChartOptionsCheckView()
        {

            var options = new StackLayout { Orientation = StackOrientation.Horizontal };

            PvEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            PvEnableBox.Margin = new Thickness(0, 0, 5, 0);
            SpEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            SpEnableBox.Margin = new Thickness(0, 0, 5, 0);
            PPEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            PPEnableBox.Margin = new Thickness(0, 0, 5, 0);
            CursorEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            CursorEnableBox.Margin = new Thickness(0, 0, 5, 0);

            options.Children.Add(new Label
            {
                Text = "PV",
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 0, 5)
            });
            options.Children.Add(PvEnableBox);
            options.Children.Add(new Label
            {
                Text = "SP",
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 0, 5)
            });
            options.Children.Add(SpEnableBox);
            // This is the shared PP_Label field rather than a new label, so it hides and shows
            // together with PPEnableBox.
            options.Children.Add(PP_Label);
            options.Children.Add(PPEnableBox);
            options.Children.Add(new Label
            {
                Text = AppResources.Cursor,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 5, 0, 5)
            });
            options.Children.Add(CursorEnableBox);

            return options;
            
        }

        /// <summary>
        /// Called from View(). Creates the three series, gives them pens, placeholder arrays and
        /// visibility, and sets the chart's axes to match the checkbox defaults.
        /// </summary>
        private void InitializeDiagnosticChart()
        {

            

            // Create series
            StepResponseSeriesPP = DiagnosticChart.CreateSeries();                      //Result,PP
            StepResponseSeriesPP.SetPen(Color.Black, 3);
            StepResponseSeriesSP = DiagnosticChart.CreateSeries();                      //Result,SP
            StepResponseSeriesSP.SetPen(Color.Green, 3);
            StepResponseSeriesPV = DiagnosticChart.CreateSeries();                      //Result,PV
            StepResponseSeriesPV.SetPen(Color.Red, 3);

            // Attach data arrays to series
            StepResponseSeriesSP.SeriesData = new ChartV01.SeriesDataStruct[10];
            // Ten placeholder slots are used until DynamicTestChartLength replaces the arrays with
            // the real size.
            StepResponseSeriesPV.SeriesData = new ChartV01.SeriesDataStruct[10];
            StepResponseSeriesPP.SeriesData = new ChartV01.SeriesDataStruct[10];

            // PP is drawn against the right axis (0 to 800 kPa), while SP and PV use the left 0 to
            // 100 % axis.
            StepResponseSeriesPP.RightScale = true;

           

            // Enable zooming
            DiagnosticChart.ZoomEnabled = true;
            StepResponseSeriesSP.Hide = false;
            StepResponseSeriesPV.Hide = false;
            // These match the checkbox defaults: PV and SP shown, PP hidden. The right axis also
            // starts off and later follows the PP box.
            StepResponseSeriesPP.Hide = true;

            DiagnosticChart.RightAxisScale = false;
            DiagnosticChart.XmariginRight = 30;

            DiagnosticChart.XaxisLabel = "T";
            DiagnosticChart.YaxisLabel = "PV,SP";
            DiagnosticChart.RightYaxisFromat = "0";
            DiagnosticChart.RightYaxisUnits = "kPa";
            DiagnosticChart.RightYDataMax = 800;
            DiagnosticChart.RightYDataMin = 0;
            DiagnosticChart.RightYScaleLabelInterval = 100;
            DiagnosticChart.LabelBackColor = Color.LightCyan;
            DiagnosticChart.XaxisUnits = "s";
            DiagnosticChart.YaxisUnits = "%";
            DiagnosticChart.XaxisFromat = "0.0";
            DiagnosticChart.YaxisFromat = "0.0";
            // The X range 0 to 50 s is only a default and can be changed through the
            // DiagnosticTestChartX* setters. On the left axis, 0 to 100 % has grid lines every 10
            // and labels every 20.
            DiagnosticChart.XDataMin = 0;
            DiagnosticChart.XDataMax = 50;
            DiagnosticChart.YDataMin = 0;
            DiagnosticChart.YDataMax = 100;
            DiagnosticChart.XScaleLinesInterval = 10;
            DiagnosticChart.XScaleLabelInterval = 20;
            DiagnosticChart.YScaleLinesInterval = 10;
            DiagnosticChart.YScaleLabelInterval = 20;

            // Cursors start off to match CursorEnableBox, which is never set checked in the
            // constructor.
            StepResponseSeriesPV.PointCursorEnabled = false;
            StepResponseSeriesSP.PointCursorEnabled = false;
            StepResponseSeriesPP.PointCursorEnabled = false;
        }

        /// <summary>
        /// Turns point cursors on or off for all three series at once, including a hidden PP
        /// series, and then redraws.
        /// </summary>
        private void CursorEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb.IsChecked) 
            {
                StepResponseSeriesPV.PointCursorEnabled = true;
                StepResponseSeriesSP.PointCursorEnabled = true;
                StepResponseSeriesPP.PointCursorEnabled = true;
            }
            else
            {
                StepResponseSeriesPV.PointCursorEnabled = false;
                StepResponseSeriesSP.PointCursorEnabled = false;
                StepResponseSeriesPP.PointCursorEnabled = false;
            }
            DiagnosticChart.Refresh();
        }

        /// <summary>
        /// The right kPa axis is shown only while PP is checked, so the scale never appears without
        /// its trace. The PP series' visibility follows the same flag.
        /// </summary>
        private void PPEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

            CheckBox cb = (CheckBox)sender;
            if (cb.IsChecked)
            {
                DiagnosticChart.RightAxisScale = true;
            }
            else
            {
                DiagnosticChart.RightAxisScale = false;
            }
            StepResponseSeriesPP.Hide = !cb.IsChecked;

            DiagnosticChart.Refresh();
        }

        /// <summary>
        /// Hides or shows the SP trace. Cursor label text is not rebuilt here; it is rebuilt on the
        /// next mouse move or DynamicTestChartRefresh.
        /// </summary>
        private void SpEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            StepResponseSeriesSP.Hide = !cb.IsChecked;
            DiagnosticChart.Refresh();
        }

        /// <summary>
        /// Same as the SP handler but for the PV trace.
        /// </summary>
        private void PvEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            StepResponseSeriesPV.Hide = !cb.IsChecked;
            DiagnosticChart.Refresh();
        }

        /// <summary>
        /// Posted to the main thread so a data-collecting thread can call it. The chart is redrawn,
        /// then each cursor, and the label text is rebuilt last so it reads the cursor values those
        /// calls leave.
        /// </summary>
        public void DynamicTestChartRefresh()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DiagnosticChart.Refresh();
                StepResponseSeriesPV.CursorRefresh();
                StepResponseSeriesSP.CursorRefresh();
                StepResponseSeriesPP.CursorRefresh();
                DiagnosticChartCursorLabelsRefresh();
            });
        }

        /// <summary>
        /// Puts every visible value on the first visible series in the order PV, SP, PP, so that
        /// one cursor box carries all the text. For example, if PV is hidden and SP and PP are
        /// shown, the SP series gets "SP: 42.0%" in green and a PP value such as "PP: 350kPa" in
        /// black.
        /// </summary>
        private void DiagnosticChartCursorLabelsRefresh()
        {
            // Create output strings for the displayed cursor values
            StepResponseSeriesPV.CursorLabel1 = null;
            StepResponseSeriesPV.CursorLabel2 = null;
            StepResponseSeriesPV.CursorLabel21 = null;
            StepResponseSeriesSP.CursorLabel1 = null;
            StepResponseSeriesSP.CursorLabel2 = null;
            StepResponseSeriesSP.CursorLabel21 = null;
            StepResponseSeriesPP.CursorLabel1 = null;
            StepResponseSeriesPP.CursorLabel2 = null;
            StepResponseSeriesPP.CursorLabel21 = null;

            // The label colours match the pens: green for SP, red for PV and black for PP,
            // whichever series carries the label.
            StepResponseSeriesPV.CursorLabel1Color = Color.Green;
            StepResponseSeriesPV.CursorLabel2Color = Color.Red;
            StepResponseSeriesPV.CursorLabel21Color = Color.Black;
            StepResponseSeriesSP.CursorLabel1Color = Color.Green;
            StepResponseSeriesSP.CursorLabel2Color = Color.Black;
            StepResponseSeriesPP.CursorLabel1Color = Color.Black;

            // The PV series holds SP in label 1, PV in label 2 and PP in label 21. SP and PP
            // values are added only when those series are shown.
            if (!StepResponseSeriesPV.Hide)
            {
                if (!StepResponseSeriesSP.Hide)
                {
                    StepResponseSeriesPV.CursorLabel1 = "SP: " + StepResponseSeriesSP.PointCursor.YData.ToString("0.0") + "%";
                }
                // "0.0" rounds to one decimal; for example 42.37 becomes "42.4". PP values use
                // "0", so 349.6 becomes "350".
                StepResponseSeriesPV.CursorLabel2 = "PV: " + StepResponseSeriesPV.PointCursor.YData.ToString("0.0") + "%";
                if (!StepResponseSeriesPP.Hide)
                {
                    StepResponseSeriesPV.CursorLabel21 = "PP: " + StepResponseSeriesPP.PointCursor.YData.ToString("0") + "kPa";
                }
            }
            else if (!StepResponseSeriesSP.Hide)
            {
                StepResponseSeriesSP.CursorLabel1 = "SP: " + StepResponseSeriesSP.PointCursor.YData.ToString("0.0") + "%";
                if (!StepResponseSeriesPP.Hide)
                {
                    StepResponseSeriesSP.CursorLabel2 = "PP: " + StepResponseSeriesPP.PointCursor.YData.ToString("0") + "kPa";
                }
            }
            else
            {
                // Reached only when both PV and SP are hidden. The PP label is written here even
                // if PP is hidden too.
                StepResponseSeriesPP.CursorLabel1 = "PP: " + StepResponseSeriesPP.PointCursor.YData.ToString("0") + "kPa";
            }
        }

        /// <summary>
        /// These setters pass values straight to the chart without redrawing; the change appears on
        /// the next refresh.
        /// </summary>
        public float DiagnosticTestChartXDataMax
        {
            set
            {
                DiagnosticChart.XDataMax = value;
            }
        }

        public float DiagnosticTestChartXDataMin
        {
            set
            {
                DiagnosticChart.XDataMin = value;
            }
        }

        public float DiagnosticTestChartXScaleLinesInterval
        {
            set
            {
                DiagnosticChart.XScaleLinesInterval = value;
            }
        }

        public float DiagnosticTestChartXScaleLabelInterval
        {
            set
            {
                DiagnosticChart.XScaleLabelInterval = value;
            }
        }
        
        /// <summary>
        /// Replaces all three arrays with new zero-filled arrays of the given length, discarding
        /// earlier points. It needs View() first, and a negative length throws OverflowException
        /// when the array is created.
        /// </summary>
        public long DynamicTestChartLength
        {
            set
            {
                StepResponseSeriesSP.SeriesData = new ChartV01.SeriesDataStruct[value];
                StepResponseSeriesPV.SeriesData = new ChartV01.SeriesDataStruct[value];
                StepResponseSeriesPP.SeriesData = new ChartV01.SeriesDataStruct[value];
            }

        }

        /// <summary>
        /// Writes one X value into the same slot of all three series, so they share a time axis.
        /// Each array is checked separately, and an index at or beyond its length is ignored rather
        /// than thrown.
        /// </summary>
        public void DynamicTestSeriesDataX(float value, long item)
        {
            if (item < StepResponseSeriesSP.SeriesData.Length)
            {
                StepResponseSeriesSP.SeriesData[item].X = value;
            }
            if (item < StepResponseSeriesPV.SeriesData.Length)
            {
                StepResponseSeriesPV.SeriesData[item].X = value;
            }
            if (item < StepResponseSeriesPP.SeriesData.Length)
            {
                StepResponseSeriesPP.SeriesData[item].X = value;
            }
        }

        /// <summary>
        /// The Y setters write to one series each, using the same bound check as the X setter. An
        /// SP point at index 5 pairs with the X written for index 5.
        /// </summary>
        public void DynamicTestSPSeriesDataY(float value, long item)
        {
            if (item < StepResponseSeriesSP.SeriesData.Length)
            {
                StepResponseSeriesSP.SeriesData[item].Y = value;
            }
        }

        public void DynamicTestPVSeriesDataY(float value, long item)
        {
            if (item < StepResponseSeriesPV.SeriesData.Length)
            {
                StepResponseSeriesPV.SeriesData[item].Y = value;
            }

        }

        public void DynamicTestPPSeriesDataY(float value, long item)
        {
            if (item < StepResponseSeriesPP.SeriesData.Length)
            {
                StepResponseSeriesPP.SeriesData[item].Y = value;
            }

        }

        /// <summary>
        /// The same start is applied to all three series so their visible windows stay aligned.
        /// </summary>
        public int DynamicTestSeriesVisibleStart
        {
            set
            {
                StepResponseSeriesSP.SeriesVisibleStart = value;
                StepResponseSeriesPV.SeriesVisibleStart = value;
                StepResponseSeriesPP.SeriesVisibleStart = value;
            }
            
        }

        /// <summary>
        /// The visible length is paired with DynamicTestSeriesVisibleStart and is likewise applied
        /// to all three series.
        /// </summary>
        public int DynamicTestSeriesVisibleLength
        {
            set
            {
                StepResponseSeriesSP.SeriesVisibleLength= value;
                StepResponseSeriesPV.SeriesVisibleLength = value;
                StepResponseSeriesPP.SeriesVisibleLength = value;
            }
        }

        /// <summary>
        /// Posted to the main thread. Each overshoot value is shown with one decimal, so 12.345
        /// shows as "12.3" next to its "%" label.
        /// </summary>
        public void ResultsUpdate(DynamicTest _dynamicTest)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _RiseMaxOvershoot.Text = _dynamicTest.MaxOvershootRise.ToString("0.0");
                _FallMaxOvershoot.Text = _dynamicTest.MaxOvershootFall.ToString("0.0");
                _RiseAvgOvershoot.Text = _dynamicTest.AvgOvershootRise.ToString("0.0");
                _FallAvgOvershoot.Text = _dynamicTest.AvgOvershootFall.ToString("0.0");
            });
        }

        private void StopBtn_Clicked(object sender, EventArgs e)
        {
            // Forwards the click unchanged; unlike Start, no input is checked.
            OnStopClick(sender, e);
        }

        private void StartBtn_Clicked(object sender, EventArgs e)
        {
            // Every validator behavior on all four input entries must report valid. An entry with
            // no such behavior counts as valid because All over an empty set is true. If any entry
            // fails, the click is dropped silently and OnStartClick is not raised.
            if (!new[] { BeginValue, EndValue, StepValue, TimeStep }.All(entry => entry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid)))
            {
                return;
            }
            OnStartClick(sender, e);
        }
        #endregion

        public bool IsAborting()
        {
            return false;
        }

        #region Chart Mouse Move Event
        /// <summary>
        /// Rebuilds the cursor text as the pointer moves, so the labels follow the cursor position.
        /// </summary>
        private void DiagnosticChart_MouseMove(object sender, EventArgs e)
        {
            DiagnosticChartCursorLabelsRefresh();
        }
        #endregion

        /// <summary>
        /// Must be called before data is pushed or checkboxes are used, because it creates the
        /// chart series. It returns a vertical scroll view with four sections: inputs, chart
        /// options, the chart and results.
        /// </summary>
        public View View()
        {
             //--- Add mouse move event handler ---
            DiagnosticChart.MouseMove += DiagnosticChart_MouseMove;

            // Series creation here is what the checkbox handlers, the label refresh and the data
            // setters rely on.
            InitializeDiagnosticChart();

            var diagnosticChartView = DiagnosticChart.ToView();
            diagnosticChartView.Background = Brush.Ivory;
            var chartGrid = new Grid();
            // The chart sits in a single grid row fixed at 300 units high.
            chartGrid.RowDefinitions.Add(new RowDefinition { Height = 300 });
            chartGrid.Children.Add(diagnosticChartView, 0, 0);

            // Each row pairs a resource label with a horizontal stack holding an input or button.
            // Every input is followed by an empty label.
            var dynamicTestGrid = FormsHelper.CreateGrid(new[]{
                new Tuple<string, View>(AppResources.From + ":",new StackLayout
                    {Orientation = StackOrientation.Horizontal,
                        VerticalOptions=LayoutOptions.Center,
                        Children =
                            {
                                BeginValue,
                                new Label{Text="",VerticalOptions=LayoutOptions.Center}
                            }}),
                new Tuple<string, View>(AppResources.To + ":",new StackLayout{
                    Orientation = StackOrientation.Horizontal,
                        VerticalOptions=LayoutOptions.Center,
                    Children =
                        {
                            EndValue,
                            new Label{Text="",VerticalOptions=LayoutOptions.Center}
                        }}),
                new Tuple<string, View>(AppResources.Step + ":",new StackLayout{Orientation =
                StackOrientation.Horizontal,
                VerticalOptions=LayoutOptions.Center,
                    Children =
                        {
                        StepValue,
                        new Label{Text="",VerticalOptions=LayoutOptions.Center}
                        }}),
                new Tuple<string, View>(AppResources.TimeStep + ":",new StackLayout{Orientation =
                StackOrientation.Horizontal,
                VerticalOptions=LayoutOptions.Center,
                    Children =
                        {
                            TimeStep,
                            new Label{Text="",VerticalOptions=LayoutOptions.Center}
                }}),
                new Tuple<string, View>(AppResources.Start ?? "",new StackLayout{Orientation =
                StackOrientation.Horizontal,
                VerticalOptions=LayoutOptions.Center,
                    Children =
                        {
                            StartBtn
                }}),
                new Tuple<string, View>(AppResources.Stop ?? "",new StackLayout{Orientation =
                StackOrientation.Horizontal,
                VerticalOptions=LayoutOptions.Center,
                    Children =
                        {
                            StopBtn
                }})

                                              }, false);

            // Each result row pairs a resource label with its read-only box and a "%" unit label.
            var resultGrid = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.MaxRiseOvershoot + ":",new StackLayout{Orientation =
                StackOrientation.Horizontal,
                VerticalOptions=LayoutOptions.Center,
                    Children =
                        {
                            _RiseMaxOvershoot,
                            new Label{Text="%",VerticalOptions=LayoutOptions.Center}
                }}),

                new Tuple<string, View>(AppResources.MaxFallOvershoot + ":",new StackLayout{Orientation =
                StackOrientation.Horizontal,
                VerticalOptions=LayoutOptions.Center,
                    Children =
                        {
                            _FallMaxOvershoot,
                            new Label{Text="%",VerticalOptions=LayoutOptions.Center}
                }}),
                new Tuple<string, View>(AppResources.AvgRiseOvershoot + ":",new StackLayout{Orientation =
                StackOrientation.Horizontal,
                VerticalOptions=LayoutOptions.Center,
                     Children =
                        {
                            _RiseAvgOvershoot,
                            new Label{Text="%",VerticalOptions=LayoutOptions.Center}
                }}),
                new Tuple<string, View>(AppResources.AvgFallOvershoot + ":",new StackLayout{Orientation =
                 StackOrientation.Horizontal,
                 VerticalOptions=LayoutOptions.Center,
                     Children =
                        {
                            _FallAvgOvershoot,
                            new Label{Text="%",VerticalOptions=LayoutOptions.Center}
                }})}, false);

            // Sections are added in display order: inputs, chart options titled Chart, the chart
            // grid, and results.
            var layout = new SectionGrid();

            layout.AddSection(dynamicTestGrid);
            layout.AddSection(AppResources.Chart, ChartOptionsCheckView());
            layout.AddSection(chartGrid);
            layout.AddSection(AppResources.Results, resultGrid);

            // Vertical scrolling keeps the results section reachable below the 300-unit chart on
            // small screens.
            return new ScrollView
            {
                Content = layout,
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }
    }
}
