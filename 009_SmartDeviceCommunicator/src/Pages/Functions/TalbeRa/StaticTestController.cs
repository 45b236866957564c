/*
 * Builds the static-test page for an Android Xamarin.Forms app and is how outside code puts
 * measurements and results onto it. View assembles the input controls, the cursor option, three
 * ChartV01 charts and the result fields. The chart initialisers it calls create every series
 * object, so View must run before any length, data, visible-range, refresh or cursor call, because
 * all of these use those series. A caller sizes the series with the length setters, writes points
 * by index, sets the visible windows and then calls StaticTestChartRefresh; that method and
 * ResultsUpdate both post their work to the main thread. Start and Stop clicks are forwarded as
 * events, and Start is forwarded only after both input entries pass validation.
 */
using Android.App;
using Android.Content;
using ChartV01Namespace;
using Plugin.Toast;
using SmartDeviceCommunicator.Controls;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class StaticTestController
    {
        /// <summary>
        /// The three charts are assigned only in InitDiagnosticChart, InitErrorChart and
        /// InitPressureChart. Until View calls those, the charts and the series fields below are
        /// null.
        /// </summary>
        private ChartV01 DiagnosticChart;
        private ChartV01 PressureChart;
        private ChartV01 DiagErrorChart;

        /// <summary>
        /// Normal series hold the rise direction and Reverse series hold the fall direction, as the
        /// public setters map them. Each diagnostic series has an error-chart partner that gets the
        /// same X values and the same visible window.
        /// </summary>
        private ChartV01.SeriesClass NormalDiagChartSeries;
        private ChartV01.SeriesClass ReverseDiagChartSeries;
        /// <summary>
        /// The two pressure series have separate X setters, so rise and fall points can sit at
        /// different PV positions.
        /// </summary>
        private ChartV01.SeriesClass RisePressureChartSeries;
        private ChartV01.SeriesClass FallPressureChartSeries;
        private ChartV01.SeriesClass NormalDiagErrorSeries;
        private ChartV01.SeriesClass ReverseDiagErrorSeries;

        /// <summary>
        /// Toggles the point cursors of the diagnostic and pressure series. The error-chart series
        /// are not affected by it.
        /// </summary>
        private CheckBox CursorEnableBox;

        /// <summary>
        /// Test inputs. They are validated by the behaviours attached in the constructor and read
        /// through TestStepValue and TestTimeStep.
        /// </summary>
        private readonly Entry StepValue;
        private readonly Entry TimeStep;
        private readonly Button StartBtn;
        private readonly Button StopBtn;

        /// <summary>
        /// Read-only result fields. Only ResultsUpdate fills them, and GroupMainResults and
        /// GroupPressureSensorResults lay them out.
        /// </summary>
        private readonly Entry _RiseDirectionMaxError;
        private readonly Entry _RiseDirectionAvgError;
        private readonly Entry _FallDirectionMaxError;
        private readonly Entry _FallDirectionAvgError;
        private readonly Entry _MaxHysteresis;
        private readonly Entry _AvgHysteresis;
        private readonly Entry _MaxActHysteresis;
        private readonly Entry _AvgActHysteresis;

        /// <summary>
        /// Raised from the button handlers with the button as sender. OnStartClick fires only when
        /// both input entries are valid.
        /// </summary>
        public event EventHandler OnStartClick;
        public event EventHandler OnStopClick;


        /// <summary>
        /// Uses the same ToInvariant call and invariant-culture float parse as the validator, so
        /// any text the validator accepts also parses here. The validator limits the value to 1 to
        /// 100.
        /// </summary>
        public float TestStepValue
        {
            get
            {

                // Start does nothing while an entry is invalid, so this parses only text that the
                // validation behaviour accepted.
                return float.Parse(StepValue.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Same parse as TestStepValue, applied to the time-step entry, whose validator accepts 2
        /// to 30.
        /// </summary>
        public float TestTimeStep
        {
            get
            {
                return float.Parse(TimeStep.Text.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture);

            }
        }

        /// <summary>
        /// Creates the input and result controls and wires the button and checkbox handlers. No
        /// chart or series is created here, so the checkbox handler depends on View having built
        /// the charts first.
        /// </summary>
        public StaticTestController()
        {   
            CursorEnableBox = new CheckBox();
            StepValue = new NumericTextBox()
            {
                Text = "10",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric
            };
#pragma warning disable rsbp7002 // The local variable is captured by a closure and might indicate a logical programming error. If so, declare it inside the loop to generate unique instances.
            // Accepts text only when it parses and lies in the range 1 to 100 inclusive. The
            // non-short-circuit & evaluates both flags. On a failed parse temp is 0, which already
            // fails the range: "abc" gives false and false, and "150" gives true and false.
            StepValue.Behaviors.Add(new CustomValidationBehavior(s =>
            {
                float temp;
                bool flag1 = float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out temp);
                bool flag2 = (temp >= 1) && (temp <= 100);
                return flag1 & flag2;
            }));
#pragma warning restore rsbp7002 // The local variable is captured by a closure and might indicate a logical programming error. If so, declare it inside the loop to generate unique instances.

            TimeStep = new NumericTextBox()
            {
                Text = "10",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric
            };

            // The time-step rule requires parsable text in the range 2 to 30 inclusive. "1" and
            // "31" are rejected, while "2" and "30" pass.
            TimeStep.Behaviors.Add(new CustomValidationBehavior(s =>
            {
                float temp;
                bool flag1 = float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out temp);
                bool flag2 = (temp >= 2) && (temp <= 30);
                return flag1 & flag2;
            }));

            StartBtn = new Button
            {
                Text = AppResources.Start,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions=LayoutOptions.FillAndExpand
            };

            StopBtn = new Button
            {
                Text = AppResources.Stop,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The result fields start empty and read-only. ResultsUpdate later writes either a
            // formatted value or "---" into each of them.
            _RiseDirectionMaxError = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _RiseDirectionAvgError = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            
            _FallDirectionMaxError = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _FallDirectionAvgError = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _MaxHysteresis = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly=true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _AvgHysteresis = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly=true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _MaxActHysteresis = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _AvgActHysteresis = new NumericTextBox()
            {
                Text = string.Empty,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            
            // Handlers are attached once. No member replaces these controls, so the wiring lasts
            // for the controller's lifetime.
            StartBtn.Clicked += StartBtn_Clicked;
            StopBtn.Clicked += StopBtn_Clicked;
            CursorEnableBox.CheckedChanged += CursorEnableBox_CheckedChanged;
        }

        /// <summary>
        /// Both branches copy the box state onto the four cursor-capable series. All three charts
        /// are then redrawn, including the error chart, whose series the box does not change. This
        /// needs the series and charts that View's chart initialisers create.
        /// </summary>
        private void CursorEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked)
            {
                NormalDiagChartSeries.PointCursorEnabled = true;
                ReverseDiagChartSeries.PointCursorEnabled = true;
                RisePressureChartSeries.PointCursorEnabled = true;
                FallPressureChartSeries.PointCursorEnabled = true;
            }
            else
            {
                NormalDiagChartSeries.PointCursorEnabled = false;
                ReverseDiagChartSeries.PointCursorEnabled = false;
                RisePressureChartSeries.PointCursorEnabled = false;
                FallPressureChartSeries.PointCursorEnabled = false;
            }
          
            DiagnosticChart.Refresh();
            DiagErrorChart.Refresh();
            PressureChart.Refresh();
        }

        /// <summary>
        /// Forwards the click unchanged to OnStopClick. No validation applies to stopping.
        /// </summary>
        private void StopBtn_Clicked(object sender, EventArgs e)
        {
            OnStopClick.Invoke(sender, e);
        }

        /// <summary>
        /// Start is allowed only when every validator behaviour on both entries reports valid.
        /// Otherwise the click is dropped silently, with no event and no message.
        /// </summary>
        private void StartBtn_Clicked(object sender, EventArgs e)
        {
            // All over an empty sequence returns true, so an entry without any IValidatorBehavior
            // would count as valid.
            if (!new[] { StepValue, TimeStep }.All(entry => entry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid)))
            {
                return;
            }
            OnStartClick.Invoke(sender, e);
        }

        /// <summary>
        /// Creates the two diagnostic series: the reverse series (dark red) first, then the normal
        /// series (red). Each gets a 10-point placeholder array that StaticTestChartLength later
        /// replaces. Both axes are SP and PV in percent, from 0 to 100, with grid lines every 10
        /// and labels every 20.
        /// </summary>
        private void InitializeDiagnosticChart()
        {
            ReverseDiagChartSeries = DiagnosticChart.CreateSeries();
            ReverseDiagChartSeries.SetPen(Android.Graphics.Color.DarkRed, 3.0F);
            NormalDiagChartSeries = DiagnosticChart.CreateSeries();
            NormalDiagChartSeries.SetPen(Android.Graphics.Color.Red, 3.0F);

            // Reservation memory :
            NormalDiagChartSeries.SeriesData = new ChartV01.SeriesDataStruct[10];
            ReverseDiagChartSeries.SeriesData = new ChartV01.SeriesDataStruct[10];

            DiagnosticChart.ZoomEnabled = true;
            DiagnosticChart.LabelBackColor = Android.Graphics.Color.LightCyan;
            DiagnosticChart.RightAxisScale = false;
            DiagnosticChart.XmariginRight = 30;

            // Diagnostic Chart Initialize
            DiagnosticChart.XaxisLabel = "SP";
            DiagnosticChart.YaxisLabel = "PV";
            DiagnosticChart.XaxisUnits = "%";
            DiagnosticChart.YaxisUnits = "%";
            DiagnosticChart.XaxisFromat = "0.0";
            DiagnosticChart.YaxisFromat = "0.0";
            DiagnosticChart.XDataMin = 0;
            DiagnosticChart.XDataMax = 100;
            DiagnosticChart.YDataMin = 0;
            DiagnosticChart.YDataMax = 100;
            DiagnosticChart.XScaleLinesInterval = 10;
            DiagnosticChart.XScaleLabelInterval = 20;
            DiagnosticChart.YScaleLinesInterval = 10;
            DiagnosticChart.YScaleLabelInterval = 20;

            // Cursors start off, matching the unchecked CursorEnableBox. The checkbox handler
            // switches them on later.
            NormalDiagChartSeries.PointCursorEnabled = false;
            ReverseDiagChartSeries.PointCursorEnabled = false;
        }

        /// <summary>
        /// Configures the error chart: SP from 0 to 100 percent on X, and linearity error from -10
        /// to +10 percent on Y. The Y axis has grid lines every 2.5 and labels every 5; the X axis
        /// has grid lines every 5 and labels every 10.
        /// </summary>
        private void InitializeDiagErrorChart()
        {
            // Error Chart Initialize
            DiagErrorChart.XaxisLabel = "SP";
            DiagErrorChart.YaxisLabel = AppResources.LinearityError;
            DiagErrorChart.XaxisUnits = "%";
            DiagErrorChart.YaxisUnits = "%";
            DiagErrorChart.XaxisFromat = "0.0";
            DiagErrorChart.YaxisFromat = "0.0";
            DiagErrorChart.XDataMin = 0;
            DiagErrorChart.XDataMax = 100;
            DiagErrorChart.YDataMin = -10;
            DiagErrorChart.YDataMax = 10;
            DiagErrorChart.XScaleLinesInterval = 5;
            DiagErrorChart.XScaleLabelInterval = 10;
            DiagErrorChart.YScaleLinesInterval = 2.5F;
            DiagErrorChart.YScaleLabelInterval = 5;
            DiagErrorChart.LabelBackColor = Android.Graphics.Color.LightCyan;

            // The error series use the same colours as the diagnostic pair and also get 10-point
            // placeholders. Their cursors are switched off here, and CursorEnableBox never
            // switches them on.
            NormalDiagErrorSeries = DiagErrorChart.CreateSeries();
            NormalDiagErrorSeries.SetPen(Android.Graphics.Color.Red, 3.0F);
            ReverseDiagErrorSeries = DiagErrorChart.CreateSeries();
            ReverseDiagErrorSeries.SetPen(Android.Graphics.Color.DarkRed, 3.0F);

            // Reservation of memory :
            NormalDiagErrorSeries.SeriesData = new ChartV01.SeriesDataStruct[10];
            NormalDiagErrorSeries.PointCursorEnabled = false;

            ReverseDiagErrorSeries.SeriesData = new ChartV01.SeriesDataStruct[10];
            ReverseDiagErrorSeries.PointCursorEnabled = false;

            DiagErrorChart.ZoomEnabled = true;

        }

        /// <summary>
        /// Creates the fall series (black) and the rise series (gray) for pressure, each with a
        /// 10-point placeholder array. Axis ranges are left to PressureChartInit, which
        /// InitPressureChart calls right after this.
        /// </summary>
        private void InitializePressureChart()
        {
            FallPressureChartSeries = PressureChart.CreateSeries();
            FallPressureChartSeries.SetPen(Android.Graphics.Color.Black, 3.0F);
            RisePressureChartSeries = PressureChart.CreateSeries();
            RisePressureChartSeries.SetPen(Android.Graphics.Color.Gray, 3.0F);

            // Reservation of memory :
            RisePressureChartSeries.SeriesData = new ChartV01.SeriesDataStruct[10];
            FallPressureChartSeries.SeriesData = new ChartV01.SeriesDataStruct[10];

            PressureChart.LabelBackColor = Android.Graphics.Color.LightCyan;
            PressureChart.ZoomEnabled = true;   
        }   
        
        
        
        /// <summary>
        /// Sets the pressure chart axes: PV from 0 to 100 percent on X, and PP in kPa on Y. The Y
        /// bounds are clamped to 0 to 800 and rounded down to multiples of 50.
        /// </summary>
        private void PressureChartInit(int PressMin, int PressMax)
        {
            // Clamps to the 0 to 800 kPa window before rounding. A widened range such as -30 to
            // 850 therefore becomes 0 to 800.
            if (PressMin < 0)
            {
                PressMin = 0;
            }
            if (PressMax > 800)
            {
                PressMax = 800;
            }
            
            PressureChart.XaxisLabel = "PV";
            PressureChart.YaxisLabel = "PP";
            PressureChart.XaxisUnits = "%";
            PressureChart.YaxisUnits = "kPa";
            PressureChart.XaxisFromat = "0.0";
            PressureChart.YaxisFromat = "0";
            PressureChart.XDataMin = 0;
            PressureChart.XDataMax = 100;
            // Integer division truncates. For example, a min of 130 gives 50 * 2 = 100, and a max
            // of 470 gives 50 * 9 = 450. For non-negative values this rounds down.
            PressureChart.YDataMin = 50 * (PressMin / 50);	// Round down to the nearest 50 kPa
            PressureChart.YDataMax = 50 * (PressMax / 50);
            PressureChart.XScaleLinesInterval = 10;
            PressureChart.XScaleLabelInterval = 20;
            // Grid spacing is ten times the Y span divided by 80, so the spacing grows with the
            // pressure range. Labels use the same spacing.
            PressureChart.YScaleLinesInterval = 10 * ((PressureChart.YDataMax - PressureChart.YDataMin) / 80);
            PressureChart.YScaleLabelInterval = PressureChart.YScaleLinesInterval;
        }


        /// <summary>
        /// Rebuilds the pressure cursor readouts, which are all stored on the rise series. The
        /// labels are cleared first so that a hidden cursor leaves no stale text.
        /// </summary>
        private void PressureChartCursorLabelsRefresh()
        {
            RisePressureChartSeries.CursorLabel1 = null;
            RisePressureChartSeries.CursorLabel11 = null;
            RisePressureChartSeries.CursorLabel2 = null;
            RisePressureChartSeries.CursorLabel21 = null;

            if (RisePressureChartSeries.PointCursor.Visibled == true)
            {
                RisePressureChartSeries.CursorLabel1Color = Android.Graphics.Color.Red;
                RisePressureChartSeries.CursorLabel2Color = Android.Graphics.Color.Rgb(70, 70, 70);
                RisePressureChartSeries.CursorLabel1 = "PV->: " + RisePressureChartSeries.PointCursor.XData.ToString("0.0") + "%";
                RisePressureChartSeries.CursorLabel2 = "PP->: " + RisePressureChartSeries.PointCursor.YData.ToString("0") + "kPa";
            }
            if (FallPressureChartSeries.PointCursor.Visibled == true)
            {
                RisePressureChartSeries.CursorLabel1Color = Android.Graphics.Color.Red;
                RisePressureChartSeries.CursorLabel2Color = Android.Graphics.Color.Rgb(70, 70, 70);
                RisePressureChartSeries.CursorLabel11Color = Android.Graphics.Color.DarkRed;
                RisePressureChartSeries.CursorLabel21Color = Android.Graphics.Color.Black;
                RisePressureChartSeries.CursorLabel1 = "PV->: " + RisePressureChartSeries.PointCursor.XData.ToString("0.0") + "%";
                RisePressureChartSeries.CursorLabel11 = "PV <- : " + FallPressureChartSeries.PointCursor.XData.ToString("0.0") + "%";
                RisePressureChartSeries.CursorLabel2 = "PP->: " + RisePressureChartSeries.PointCursor.YData.ToString("0") + "kPa";
                RisePressureChartSeries.CursorLabel21 = "PP <- : " + FallPressureChartSeries.PointCursor.YData.ToString("0") + "kPa";
            } 
        }

        /// <summary>
        /// Writes one setpoint X into all four diagnostic and error series at the same index, so
        /// rise, fall and error points stay aligned. Each series skips the write if the index is at
        /// or beyond its length. The index must not be negative.
        /// </summary>
        public void StaticTestChartSerieX(float value, int item)
        {
            // Each series is checked separately because the length setters could leave arrays of
            // different sizes if the series were ever sized independently.
            if (item < NormalDiagChartSeries.SeriesData.Length)
            {
                NormalDiagChartSeries.SeriesData[item].X = value;
            }
            if (item < ReverseDiagChartSeries.SeriesData.Length)
            {
                ReverseDiagChartSeries.SeriesData[item].X = value;
            }
            if (item < NormalDiagErrorSeries.SeriesData.Length)
            {
                NormalDiagErrorSeries.SeriesData[item].X = value;
            }
            if (item < ReverseDiagErrorSeries.SeriesData.Length)
            {
                ReverseDiagErrorSeries.SeriesData[item].X = value;
            }
        }


        /// <summary>
        /// Sets the PV of a rise-direction point. Like the other Y setters, an index past the array
        /// end is ignored rather than raising an exception.
        /// </summary>
        public void StaticTestChartRiseDirectionSerieY(float value, int item)
        {
            if (item < NormalDiagChartSeries.SeriesData.Length)
            {
                NormalDiagChartSeries.SeriesData[item].Y = value;
            }
        }

        public void StaticTestChartFallDirectionSerieY(float value, int item)
        {
            if (item < ReverseDiagChartSeries.SeriesData.Length)
            {
                ReverseDiagChartSeries.SeriesData[item].Y = value;
            }
        }

        /// <summary>
        /// Error values go to the error chart, whose Y axis spans -10 to +10 percent.
        /// </summary>
        public void StaticTestChartRiseDirectionErrorSerieY(float value, int item)
        {
            if (item < NormalDiagErrorSeries.SeriesData.Length)
            {
                NormalDiagErrorSeries.SeriesData[item].Y = value;
            }
        }

        public void StaticTestChartFallDirectionErrorSerieY(float value, int item)
        {
            if (item < ReverseDiagErrorSeries.SeriesData.Length)
            {
                ReverseDiagErrorSeries.SeriesData[item].Y = value;
            }
        }

        /// <summary>
        /// The visible-window setters apply one value to a diagnostic series and its error partner,
        /// so both charts show the same slice of points.
        /// </summary>
        public int StaticTestChartRiseDirectionVisibleStart
        {
            set
            {
                NormalDiagChartSeries.SeriesVisibleStart = value;
                NormalDiagErrorSeries.SeriesVisibleStart = value;
            }
        }

        public int StaticTestChartFallDirectionVisibleStart
        {
            set
            {
                ReverseDiagChartSeries.SeriesVisibleStart = value;
                ReverseDiagErrorSeries.SeriesVisibleStart = value;
            }
        }

        public int StaticTestChartRiseDirectionVisibleLength
        {
            set
            {
                NormalDiagChartSeries.SeriesVisibleLength = value;
                NormalDiagErrorSeries.SeriesVisibleLength = value;
            }
        }

        public int StaticTestChartFallDirectionVisibleLength
        {
            set
            {
                ReverseDiagChartSeries.SeriesVisibleLength = value;
                ReverseDiagErrorSeries.SeriesVisibleLength = value;
            }
        }

        /// <summary>
        /// Adds a 50 kPa margin on each side before PressureChartInit clamps and rounds. For
        /// example, 180 to 420 becomes 130 to 470, then 100 to 450, which still contains the
        /// measured range.
        /// </summary>
        public void StaticTestChartPressureRange(int PressMin, int PressMax)
        {
            PressureChartInit(PressMin - 50, PressMax + 50);
        }

        /// <summary>
        /// Posts the redraw to the main thread, so a measurement thread can call this method; it
        /// returns before any drawing happens. Each chart is refreshed before its series cursors
        /// and labels are recomputed. This also uses the pressure series, which View creates even
        /// when the pressure chart is hidden.
        /// </summary>
        public void StaticTestChartRefresh()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DiagnosticChart.Refresh();
                DiagErrorChart.Refresh();
                NormalDiagChartSeries.CursorRefresh();
                ReverseDiagChartSeries.CursorRefresh();
                DiagChartCursorLabelsRefresh();

                PressureChart.Refresh();
                RisePressureChartSeries.CursorRefresh();
                FallPressureChartSeries.CursorRefresh();
                PressureChartCursorLabelsRefresh();
            });
           
        }

        private void DiagChartCursorLabelsRefresh()
        {
            NormalDiagChartSeries.CursorLabel1 = null;
            NormalDiagChartSeries.CursorLabel2 = null;
            NormalDiagChartSeries.CursorLabel11 = null;
            NormalDiagChartSeries.CursorLabel21 = null;

            if ((NormalDiagChartSeries.PointCursor.Visibled == true))
            {
                NormalDiagChartSeries.CursorLabel1Color = Android.Graphics.Color.Green;
                NormalDiagChartSeries.CursorLabel2Color = Android.Graphics.Color.Red;
                NormalDiagChartSeries.CursorLabel1 = "SP: " + NormalDiagChartSeries.PointCursor.XData.ToString("0.0") + "%";
                NormalDiagChartSeries.CursorLabel2 = "PV-> : " + NormalDiagChartSeries.PointCursor.YData.ToString("0.0") + "%";
            }

            if ((ReverseDiagChartSeries.PointCursor.Visibled == true))
            {
                NormalDiagChartSeries.CursorLabel1Color = Android.Graphics.Color.Green;
                NormalDiagChartSeries.CursorLabel2Color = Android.Graphics.Color.Red;
                NormalDiagChartSeries.CursorLabel21Color = Android.Graphics.Color.DarkRed;
                NormalDiagChartSeries.CursorLabel1 = "SP: " + NormalDiagChartSeries.PointCursor.XData.ToString("0.0") + "%";
                NormalDiagChartSeries.CursorLabel2 = "PV->: " + NormalDiagChartSeries.PointCursor.YData.ToString("0.0") + "%";
                NormalDiagChartSeries.CursorLabel21 = "PV <-: " + ReverseDiagChartSeries.PointCursor.YData.ToString("0.0") + "%";
            }               
        }

     	/// <summary>
     	/// Replaces all four diagnostic and error arrays with new default-filled arrays of the
     	/// given length, discarding any earlier points. Set it before writing points, because
     	/// writes past the length are skipped. A negative length throws OverflowException.
     	/// </summary>
     	public int StaticTestChartLength
        {
            set
            {
                NormalDiagChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                NormalDiagErrorSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                ReverseDiagChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                ReverseDiagErrorSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
            }
        }

        /// <summary>
        /// Does the same for the two pressure series, whose length is set independently of the
        /// diagnostic series.
        /// </summary>
        public int PressureTestChartLength
        {
            set
            {
                RisePressureChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                FallPressureChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
            }
        }
            
        /// <summary>
        /// Rise and fall pressure points each take their own X, unlike the diagnostic series, which
        /// share one setpoint X.
        /// </summary>
        public void PressureTestChartRiseSerieX(float value, int item)
        {
            if (item < RisePressureChartSeries.SeriesData.Length)
            {
                RisePressureChartSeries.SeriesData[item].X = value;
            }          
        }

        public void PressureTestChartFallSerieX(float value, int item)
        {
            if (item < FallPressureChartSeries.SeriesData.Length)
            {
                FallPressureChartSeries.SeriesData[item].X = value;
            }
        }
        public void PressureTestChartRiseDirectionSerieY(float value, int item)
        {
            if (item < RisePressureChartSeries.SeriesData.Length)
            {
                RisePressureChartSeries.SeriesData[item].Y = value;
            }
        }

        public void PressureTestChartFallDirectionSerieY(float value, int item)
        {
            if (item < FallPressureChartSeries.SeriesData.Length)
            {
                FallPressureChartSeries.SeriesData[item].Y = value;
            }
        }

        /// <summary>
        /// Pressure visible windows are set per series, since these series have no error partner to
        /// keep in step.
        /// </summary>
        public int PressureTestChartRiseDirectionVisibleStart
        {
            set
            {
                RisePressureChartSeries.SeriesVisibleStart = value;
            }
        }

        public int PressureTestChartFallDirectionVisibleStart
        {
            set
            {
                FallPressureChartSeries.SeriesVisibleStart = value;
            }
        }

        public int PressureTestChartRiseDirectionVisibleLength
        {
            set
            {
                RisePressureChartSeries.SeriesVisibleLength = value;
            }
        }

        public int PressureTestChartFallDirectionVisibleLength
        {
            set
            {
                FallPressureChartSeries.SeriesVisibleLength = value;
            }
        }

        /// <summary>
        /// Posts the result text to the main thread. Each group shows formatted values when its
        /// ready flag is set and "---" otherwise, so a call before any result is ready resets every
        /// field.
        /// </summary>
        public void ResultsUpdate(StaticTest _staticTest)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Rise values come from the StaticTest members ending in N and fall values from
                // those ending in R, matching the Normal and Reverse series naming.
                if (_staticTest.MaxErrorNReady)
                {
                    _RiseDirectionMaxError.Text = _staticTest.MaxErrorN.ToString("0.00") + "%";
                    _RiseDirectionAvgError.Text = _staticTest.AvgErrorN.ToString("0.00") + "%";
                }
                else
                {
                    _RiseDirectionMaxError.Text = "---";
                    _RiseDirectionAvgError.Text = "---";
                }

                if (_staticTest.MaxErrorRReady)
                {
                    _FallDirectionMaxError.Text = _staticTest.MaxErrorR.ToString("0.00") + "%";
                    _FallDirectionAvgError.Text = _staticTest.AvgErrorR.ToString("0.00") + "%";
                    // The pressure axis is rescaled only here, once the fall-direction result is
                    // ready. The int cast truncates toward zero, so 412.8 becomes 412 before the
                    // margin and rounding are applied.
                    StaticTestChartPressureRange((int)_staticTest.FullActuatorPressMin, (int)_staticTest.FullActuatorPressMax);
                }
                else
                {
                    _FallDirectionMaxError.Text = "---";
                    _FallDirectionAvgError.Text = "---";
                }

                // Both hysteresis groups, including MaxActuatorHyst and AvgActuatorHyst, depend on
                // the same MaxHystReady flag.
                if (_staticTest.MaxHystReady)
                {
                    _MaxHysteresis.Text = _staticTest.MaxHyst.ToString("0.00") + "%";
                    _AvgHysteresis.Text = _staticTest.AvgHyst.ToString("0.00") + "%";
                    _MaxActHysteresis.Text = _staticTest.MaxActuatorHyst.ToString("0.00") + " %";
                    _AvgActHysteresis.Text = _staticTest.AvgActuatorHyst.ToString("0.00") + " %";
                }
                else
                {
                    _MaxHysteresis.Text = "---";
                    _AvgHysteresis.Text = "---";
                    _MaxActHysteresis.Text = "---";
                    _AvgActHysteresis.Text = "---";
                }
            });
        }

        /// <summary>
        /// Always returns false; nothing in this class keeps an abort state.
        /// </summary>
        public bool IsAborting()
        {
            return false;
        }

        /// <summary>
        /// Builds caption and view pairs for the step entry, the time-step entry and the two
        /// buttons, and passes them to FormsHelper.CreateGrid. Each entry is paired with an empty
        /// label.
        /// </summary>
        public View GroupControl()
        {
            var StaticTestGroup = new[]
            {
                new Tuple<string, View>($"{AppResources.Step}:", new StackLayout 
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {  StepValue,new Label { Text = "", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>($"{AppResources.TimeStep}:", new StackLayout 
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {  TimeStep,new Label { Text = "", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>(AppResources.Start + "", new StackLayout 
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {StartBtn }
                }),
                new Tuple<string, View>(AppResources.Stop + "", new StackLayout 
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {StopBtn }
                }),
            };
     
            return FormsHelper.CreateGrid(StaticTestGroup, false);
        }

        /// <summary>
        /// Builds the cursor option row around the single CursorEnableBox instance, whose
        /// CheckedChanged handler was wired in the constructor.
        /// </summary>
        public View ChartOptionsCheckView()
        {
            var CheckGroup = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };

            CursorEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            CursorEnableBox.Margin = new Thickness(0, 0, 5, 0);

            CheckGroup.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = AppResources.Cursor,
                Margin = new Thickness(15, 5, 0, 5) 
            });
            CheckGroup.Children.Add(CursorEnableBox);

            return CheckGroup; 
        }

        /// <summary>
        /// Creates the diagnostic chart from the application context and initialises its series. It
        /// then hooks cursor movement to the label refresh and wraps the chart in a grid with one
        /// row 300 units high. Calling it again replaces the chart and both diagnostic series
        /// fields, discarding their data.
        /// </summary>
        public View InitDiagnosticChart()
        {
            Context ctx = Android.App.Application.Context;         
            if (ctx != null)
            {
                DiagnosticChart = new ChartV01(ctx);
            }

            // Diag chart initialize
            InitializeDiagnosticChart();

            DiagnosticChart.MouseMove += DiagnosticChart_MouseMove;
                    
            var DiagChartView = DiagnosticChart.ToView();
            DiagChartView.Background = Brush.Ivory;
            var DiagChartViewGrid = new Grid();
            DiagChartViewGrid.RowDefinitions.Add(new RowDefinition { Height = 300.0 });
            DiagChartViewGrid.Children.Add(DiagChartView, 0, 0);
            return DiagChartViewGrid;


        }

        /// <summary>
        /// Builds the error chart the same way as the diagnostic chart, in a 300-unit-high grid
        /// row; its MouseMove handler takes no action.
        /// </summary>
        public View InitErrorChart()
        {
            Context ctx = Android.App.Application.Context;
            if (ctx != null)
            {
                DiagErrorChart = new ChartV01(ctx);
            }
            // Error chart initialize
            InitializeDiagErrorChart();
            DiagErrorChart.MouseMove += DiagErrorChart_MouseMove;

            var ErrorChartView = DiagErrorChart.ToView();
            ErrorChartView.Background = Brush.Ivory;
            var ErrorChartViewGrid = new Grid();
            ErrorChartViewGrid.RowDefinitions.Add(new RowDefinition { Height = 300.0 });
            ErrorChartViewGrid.Children.Add(ErrorChartView, 0, 0);
            return ErrorChartViewGrid;
        }

        /// <summary>
        /// Always creates and initialises the pressure chart, even when it is not shown, because
        /// the refresh and cursor code use the pressure series regardless. With PressureViewEnabled
        /// false, the returned grid has no rows and no child.
        /// </summary>
        public View InitPressureChart(bool PressureViewEnabled)
        {
            Context ctx = Android.App.Application.Context;
            if (ctx != null)
            {
                PressureChart = new ChartV01(ctx);
            }

            InitializePressureChart();
     
            // Starts with the full 0 to 800 kPa scale until ResultsUpdate supplies a measured
            // range.
            PressureChartInit(0, 800);
            PressureChart.MouseMove += PressureChart_MouseMove;

            var PressureChartView = PressureChart.ToView();
            PressureChartView.Background = Brush.Ivory;
            var PressureChartViewGrid = new Grid();
            // Only the visible case adds the chart view to the grid. The hidden case still returns
            // a grid so the method always has a view to return.
            if (PressureViewEnabled)
            {
                PressureChartViewGrid.RowDefinitions.Add(new RowDefinition { Height = 300.0 });
                PressureChartViewGrid.Children.Add(PressureChartView, 0, 0);
            }
            return PressureChartViewGrid;
        }
        
        /// <summary>
        /// Builds caption and view pairs for the six rise, fall and hysteresis result fields, each
        /// followed by a "%" label, and passes them to FormsHelper.CreateGrid.
        /// </summary>
        private View GroupMainResults()
        {
            var HysteresisResultsGroup = new[]
            {
                new Tuple<string, View>($"{AppResources.RiseDirectionMaxError}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {  _RiseDirectionMaxError, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>($"{AppResources.RiseDirectionAvgError}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { _RiseDirectionAvgError, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>($"{AppResources.FallDirectionMaxError}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {  _FallDirectionMaxError, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>($"{AppResources.FallDirectionAvgError}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { _FallDirectionAvgError, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>($"{AppResources.MaxHysteresis}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { _MaxHysteresis, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>($"{AppResources.AvgHysteresis}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { _AvgHysteresis, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                }),
            };
            return FormsHelper.CreateGrid(HysteresisResultsGroup, false);
        }

        /// <summary>
        /// Builds caption and view pairs for the two actuator hysteresis fields. View adds this
        /// group only when the pressure view is enabled.
        /// </summary>
        private View GroupPressureSensorResults()
        {
            var PressureSensorResultsGroup = new[]
            {
                new Tuple<string, View>($"{AppResources.MaxActHysteresis}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {  _MaxActHysteresis, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                }),
                new Tuple<string, View>($"{AppResources.AvgActHysteresis}:", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { _AvgActHysteresis, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }
                })
            };
            return FormsHelper.CreateGrid(PressureSensorResultsGroup, false);
        }

        /// <summary>
        /// Assembles the page in a fixed order: controls, cursor option, diagnostic chart, error
        /// chart, the optional pressure chart, results, and the optional actuator results.
        /// Everything sits inside a vertical ScrollView. This is where every chart and series is
        /// created, so it must be called before any data or refresh call.
        /// </summary>
        public Xamarin.Forms.View View(bool PressureViewEnabled)
        {
            var form = new SectionGrid();

            form.AddSection(GroupControl());
            form.AddSection(AppResources.StaticCharacteristicsChart, ChartOptionsCheckView());
            form.AddSection(InitDiagnosticChart());
            form.AddSection(AppResources.ErrorChart, InitErrorChart());

            if (PressureViewEnabled)
            {
                form.AddSection(AppResources.PressureChart, InitPressureChart(true));
            }
            else
            {
                // Builds the pressure chart even when it is hidden, so its series exist for the
                // refresh, cursor and ResultsUpdate paths.
                InitPressureChart(false);
            }

            form.AddSection(AppResources.Results, GroupMainResults());

            if (PressureViewEnabled)
            {
                form.AddSection(GroupPressureSensorResults());
            }
            return new ScrollView
            {
                Content = form,
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }

        /// <summary>
        /// Cursor movement over the diagnostic chart refreshes only the readout labels, not the
        /// chart itself.
        /// </summary>
        private void DiagnosticChart_MouseMove(object sender, EventArgs e)
        {
            DiagChartCursorLabelsRefresh();
        }

        /// <summary>
        /// Cursor movement over the pressure chart rebuilds only the pressure readouts.
        /// </summary>
        private void PressureChart_MouseMove(object sender, EventArgs e)
        {
            PressureChartCursorLabelsRefresh();
        }

        /// <summary>
        /// Takes no action; the error series never have their cursors enabled by this class.
        /// </summary>
        private void DiagErrorChart_MouseMove(object sender, EventArgs e)
        {    

        }   
    }
}
