/*
 * Drives an autotuning page in a Xamarin.Forms Android app. It builds a scrolling view with
 * status, a time chart, optimal controller parameters and test results, and it implements
 * IProgressView so a running function can report text and progress into that view. Start clicks
 * are only forwarded through OnStartClick, and the chosen dynamic criterion and the
 * dynamic-test-only flag are exposed for the caller to read. UI changes that may come from a
 * worker thread are posted through Device.BeginInvokeOnMainThread. View must run before any chart
 * data member is used, because it calls InitializeDataReadChart, which creates the three series
 * that the point setters write into by shared index before DataReadChartRefresh draws them.
 */
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    using System;
    using Autofac;
    using Hart.CommandTransaction;
    using ChartV01Namespace;
    using Controls;
    using Hart.Universal;
    using Pages.Functions.Identification;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using Common;
    using Device = Xamarin.Forms.Device;
    /// <summary>
    /// Every control is created once in the constructor and reused, and View only arranges them. So
    /// the text and progress updates work before or after the view is shown, while the chart
    /// members need View to have run first.
    /// </summary>
    public class AutotuningController : IProgressView
    {
        #region Data
        /// <summary>
        /// Set to Standard in the constructor and then kept in step with the picker by its
        /// SelectedIndexChanged handler. It is a public field, so callers read the current choice
        /// directly.
        /// </summary>
        public AutoTuning.DynamicCriterions DynamicCriterions;
        /// <summary>
        /// Created only when the Android application context is available, and View and every chart
        /// member use it directly. They therefore depend on that context existing at construction.
        /// </summary>
        private ChartV01 DataReadChart;

        readonly Label DeviceStatusLabel;
        readonly Label FunctionStatusLabel;
        readonly ProgressBar _progressBar;
        readonly CheckBox _DynamicTestOnlyChBox;
        Picker _Criterion_Picker;

        readonly Button _startButton;
        readonly Entry _VentSpeed;
        readonly Entry _FillSpeed;
        readonly Entry _MaxOvershoot;
        readonly Entry _MaxStaticError;
        readonly Entry _AvgStaticError;
        readonly Label _Stability;
        readonly Entry _IntegralAbsError;
        readonly Entry _IntegralSqrError;
        readonly Entry _MaxDelayTime;
        readonly Entry _KpOpt;
        readonly Entry _TdOpt;
        readonly Entry _TiOpt;
        readonly Entry _RampOpt;
        readonly Entry _PressAOpt;
        readonly Entry _PressBOpt;

        /// <summary>
        /// Bounds stored by SetRange and used by StepTo and Increment to map progress counts onto
        /// the bar's 0 to 1 scale. They are doubles, so the divisions there never truncate as
        /// integer divisions would.
        /// </summary>
        double ProgressMin;
        double ProgressMax;

        /// <summary>
        /// PP is drawn against the right kPa axis and starts hidden, while PV and SP use the left
        /// percent axis. All three are assigned in InitializeDataReadChart.
        /// </summary>
        ChartV01.SeriesClass DataPPChartSeries;
        ChartV01.SeriesClass DataPvChartSeries;
        ChartV01.SeriesClass DataSpChartSeries;
        #endregion
        public event EventHandler OnStartClick;
        /// <summary>
        /// Write-only. The change is posted to the main thread, so it takes effect some time after
        /// the setter returns rather than immediately.
        /// </summary>
        public bool FunctionEnabled
        {
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (value)
                    {
                        _startButton.IsEnabled = true;
                    }
                    else
                    {
                        _startButton.IsEnabled = false;
                    }
                });
            }
        }

        /// <summary>
        /// When set to busy, the start button turns into a red Stop button only if it is enabled
        /// when the posted action runs, not when the setter is called. Clearing busy always
        /// restores the green Start text and the free status, whatever the enabled state.
        /// </summary>
        public bool FunctionBusy
        {
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (value)
                    {
                        DeviceStatusLabel.Text = AppResources.DeviceIsBusy;
                        DeviceStatusLabel.TextColor = Color.Red;
                        if (_startButton.IsEnabled)
                        {
                            _startButton.TextColor = Color.Red;
                            _startButton.Text = AppResources.Stop;
                        }
                    }
                    else
                    {
                        _startButton.TextColor = Color.DarkGreen;
                        _startButton.Text = AppResources.Start;
                        DeviceStatusLabel.Text = AppResources.DeviceIsFree;
                        DeviceStatusLabel.TextColor = Color.DarkGreen;
                    }
                });
            }
        }

        /// <summary>
        /// Reads the check box directly, without posting to the main thread.
        /// </summary>
        public bool DynamicTestOnly
        {
            get { return _DynamicTestOnlyChBox.IsChecked; }
        }
        /// <summary>
        /// Result fields are read-only NumericTextBox entries that start empty, except stability,
        /// which is a plain label. The two status labels show "???" until a status or text is set.
        /// </summary>
        public AutotuningController()
        {
            DeviceStatusLabel = new Label { Text = "???", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            FunctionStatusLabel = new Label { Text = "???", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _progressBar = new ProgressBar() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _DynamicTestOnlyChBox = new CheckBox() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _Criterion_Picker = new Picker();

            _startButton = new Button { Text = AppResources.Start, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _VentSpeed = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _FillSpeed = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _MaxOvershoot = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _MaxStaticError = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _AvgStaticError = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _Stability = new Label() { Text = string.Empty, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _IntegralAbsError = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _IntegralSqrError = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _MaxDelayTime = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _KpOpt = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _TdOpt = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _TiOpt = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _RampOpt = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _PressAOpt = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            _PressBOpt = new NumericTextBox() { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

            // The chart needs an Android Context; if none is available, DataReadChart stays null.
            var context = global::Android.App.Application.Context;
            if (context != null)
            {
                this.DataReadChart = new ChartV01(context);
            }

            // set event handlers
            this._startButton.Clicked += new System.EventHandler(_startButton_Clicked);
            // Items are added in the order Low, Medium, High so that indices 0, 1 and 2 match the
            // Gentle, Standard and Fast cases in the picker handler. Reordering them changes that
            // mapping.
            this._Criterion_Picker.Items.Add(AppResources.LowSpeed);
            this._Criterion_Picker.Items.Add(AppResources.MediumSpeed);
            this._Criterion_Picker.Items.Add(AppResources.HighSpeed);
            this._Criterion_Picker.FontSize = 14;
            // Index 1 is selected before the handler is attached, so the handler does not run for
            // it. The next line sets the matching Standard criterion by hand to keep the field and
            // the picker in agreement.
            this._Criterion_Picker.SelectedIndex = 1;
            DynamicCriterions = AutoTuning.DynamicCriterions.Standard;
            this._Criterion_Picker.SelectedIndexChanged += new EventHandler(
                _Criterion_Picker_SelectedIndexChanged);
        }


        /// <summary>
        /// Maps the picker index to a criterion. Any other index, such as -1 when nothing is
        /// selected, falls to the default case and keeps the previous criterion.
        /// </summary>
        void _Criterion_Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker p = sender as Picker;
            switch (p.SelectedIndex)
            {
                case 0:
                    DynamicCriterions = AutoTuning.DynamicCriterions.Gentle;
                    break;
                case 1:
                    DynamicCriterions = AutoTuning.DynamicCriterions.Standard;
                    break;
                case 2:
                    DynamicCriterions = AutoTuning.DynamicCriterions.Fast;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Only forwards the click with the button as sender. The event is invoked without a null
        /// check, so a handler must be attached to OnStartClick before the button can be clicked.
        /// </summary>
        void _startButton_Clicked(object sender, EventArgs e)
        {
            OnStartClick(sender, e);
        }

        /// <summary>
        /// Assembles the page from the controls made in the constructor and returns it inside a
        /// vertical ScrollView. It also initializes the chart, which creates the series, so it must
        /// run before any series data member. The device passed in decides which optimal-parameter
        /// rows appear.
        /// </summary>
        public View View(Hart.Universal.Device device)
        {
            DataReadChart.MouseMove += DataReadChart_MouseMove;
            this.InitializeDataReadChart();

            // The chart is converted to a Forms view and placed alone in a grid with a fixed
            // 300-unit row.
            View AChtView = DataReadChart.ToView() as View;
            AChtView.Background = Brush.Ivory;

            var chtGrid = new Grid();
            chtGrid.RowDefinitions.Add(new RowDefinition { Height = 300 });
            chtGrid.Children.Add(AChtView, 0, 0);

            // Each tuple pairs a localized caption ending in a colon with a horizontal stack
            // holding the control. FormsHelper.CreateGrid builds the section grid from them.
            var propertiesToBind = new Tuple<string, View>[]
                {
                    new Tuple<string, View>(AppResources.DeviceStatus+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {DeviceStatusLabel}}),
                    new Tuple<string, View>(AppResources.FunctionStatus+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {FunctionStatusLabel}}),
                    new Tuple<string, View>(AppResources.Progress+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_progressBar}}),
                    new Tuple<string, View>(AppResources.DynamicTestOnly+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_DynamicTestOnlyChBox}}),
                    new Tuple<string, View>(AppResources.DynamicCriterion+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_Criterion_Picker}}),
                    new Tuple<string, View>(AppResources.PrecisionAutotuning+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_startButton}})
                };

            var Grid1 = FormsHelper.CreateGrid(propertiesToBind, false);

            // The unit labels beside the entries give the units of the values written by
            // SpeedResultsUpdate and AutotuningResultsUpdate: percent per second for speeds,
            // percent for overshoot and errors, and seconds for delay time. The two integral
            // errors have no unit.
            var speedPropertiesToBind = new Tuple<string, View>[]
                {
                    new Tuple<string, View>(AppResources.VentSpeed+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_VentSpeed,new Label { Text = "%/s", VerticalOptions = LayoutOptions.Center }}}),
                    new Tuple<string, View>(AppResources.FillSpeed+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_FillSpeed, new Label { Text = "%/s", VerticalOptions = LayoutOptions.Center } }}),
                    new Tuple<string, View>(AppResources.MaxOvershoot+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_MaxOvershoot,new Label { Text = "%", VerticalOptions = LayoutOptions.Center }}}),
                    new Tuple<string, View>(AppResources.MaxStaticError+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_MaxStaticError,new Label { Text = "%", VerticalOptions = LayoutOptions.Center }}}),
                    new Tuple<string, View>(AppResources.AvgStaticError+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_AvgStaticError,new Label { Text = "%", VerticalOptions = LayoutOptions.Center }}}),
                    new Tuple<string, View>(AppResources.Stability+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_Stability}}),
                    new Tuple<string, View>(AppResources.IntegralAbsError+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_IntegralAbsError}}),
                    new Tuple<string, View>(AppResources.IntegralSqrError+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_IntegralSqrError}}),
                    new Tuple<string, View>(AppResources.MaxDelayTime+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_MaxDelayTime,new Label { Text = "s", VerticalOptions = LayoutOptions.Center }}})
                };

            var Grid2 = FormsHelper.CreateGrid(speedPropertiesToBind, false);

            Grid Grid3;
            // Devices for which IsAPIS1XX is true get only the Kp, Ti, Td and Ramp rows. Other
            // devices also get PressA and PressB rows, so values written by
            // OptimalPressParamsUpdate are visible only for them.
            if (device.IsAPIS1XX())
            {
                var PIDPropertiesToBind = new System.Tuple<string, View>[]
                    {
                        new Tuple<string, View>("Kp:", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_KpOpt}}),
                        new Tuple<string, View>("Ti:", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_TiOpt,new Label { Text = "s", VerticalOptions = LayoutOptions.Center }}}),
                        new Tuple<string, View>("Td:", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_TdOpt,new Label { Text = "s", VerticalOptions = LayoutOptions.Center }}}),
                        new Tuple<string, View>(AppResources.Ramp+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_RampOpt,new Label { Text = "s", VerticalOptions = LayoutOptions.Center }}})
                    };

                Grid3 = FormsHelper.CreateGrid(PIDPropertiesToBind, false);
            }
            else
            {
                var PressPropertiesToBind = new Tuple<string, View>[]
                    {
                        new Tuple<string, View>("Kp:", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_KpOpt}}),
                        new Tuple<string, View>("Ti:", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_TiOpt,new Label { Text = "s", VerticalOptions = LayoutOptions.Center }}}),
                        new Tuple<string, View>("Td:", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_TdOpt,new Label { Text = "s", VerticalOptions = LayoutOptions.Center }}}),
                        new Tuple<string, View>(AppResources.Ramp+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_RampOpt,new Label { Text = "s", VerticalOptions = LayoutOptions.Center }}}),
                        new Tuple<string, View>(AppResources.PressA+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_PressAOpt}}),
                        new Tuple<string, View>(AppResources.PressB+":", new StackLayout {Orientation=StackOrientation.Horizontal ,VerticalOptions = LayoutOptions.Center, Children = {_PressBOpt}})
                    };

                Grid3 = FormsHelper.CreateGrid(PressPropertiesToBind, false);
            }

            // Sections are added in the order Status, Chart, OptimalParams, Results. Grid3 holds
            // the optimal parameters and Grid2 the results, so the variable numbers do not follow
            // the on-screen order.
            var stack = new SmartDeviceCommunicator.Controls.SectionGrid();
            stack.AddSection(AppResources.Status, Grid1);
            stack.AddSection(AppResources.Chart, chtGrid);
            stack.AddSection(AppResources.OptimalParams, Grid3);
            stack.AddSection(AppResources.Results, Grid2);
            return new ScrollView { Content = stack, Orientation = ScrollOrientation.Vertical, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
        }

        /// <summary>
        /// Posts to the main thread and shows one decimal in the current culture; for example,
        /// 12.36 becomes "12.4".
        /// </summary>
        public void SpeedResultsUpdate(float VentSpeed, float FillSpeed)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this._VentSpeed.Text = VentSpeed.ToString("0.0");
                this._FillSpeed.Text = FillSpeed.ToString("0.0");
            });
        }
        /// <summary>
        /// The posted lambda reads the autoTuning properties when it runs on the main thread, not
        /// when this method is called, so any change made to the object in between is what gets
        /// shown. Overshoot, errors and delay show one decimal, and the two integral errors are
        /// rounded to whole numbers; for example, 1234.6 shows as "1235".
        /// </summary>
        public void AutotuningResultsUpdate(AutoTuning autoTuning)
        {

            Device.BeginInvokeOnMainThread(() =>
           {
               this._MaxOvershoot.Text = autoTuning.MaxOvershoot.ToString("0.0");
               this._MaxStaticError.Text = autoTuning.MaxError.ToString("0.0");
               this._AvgStaticError.Text = autoTuning.AvgError.ToString("0.0");
               this._IntegralAbsError.Text = autoTuning.ErrorModuleInt.ToString("0");
               this._IntegralSqrError.Text = autoTuning.ErrorSquareInt.ToString("0");
               this._MaxDelayTime.Text = autoTuning.MaxDelayTime.ToString("0.0");
               // A stability value other than these three cases leaves the previous label text
               // unchanged.
               switch (autoTuning.StabilityResult())
               {
                   case AutoTuning.Stability.Stable:
                       _Stability.Text = AppResources.StabilityStable;
                       break;
                   case AutoTuning.Stability.Limit:
                       _Stability.Text = AppResources.StabilityLimit;
                       break;
                   case AutoTuning.Stability.Unstable:
                       _Stability.Text = AppResources.StabilityUnStable;
                       break;
               }
           });
        }

        /// <summary>
        /// Td gets two decimals while Kp, Ti and Ramp get one, and the Ramp entry shows the Tf
        /// value of the parameters.
        /// </summary>
        public void OptimalPIDParamsUpdate(ApisDevice.ControllerParameters PID)
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                this._KpOpt.Text = PID.Kp.ToString("0.0");
                this._TiOpt.Text  = PID.Ti.ToString("0.0");
                this._TdOpt.Text = PID.Td.ToString("0.00");
                this._RampOpt.Text = PID.Tf.ToString("0.0");
            });
        }

        /// <summary>
        /// Both values are formatted with one decimal. Their entries are placed on the page only
        /// for devices that are not APIS1XX.
        /// </summary>
        public void OptimalPressParamsUpdate(float PressA, float PressB)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this._PressAOpt.Text = PressA.ToString("0.0");
                this._PressBOpt.Text = PressB.ToString("0.0");
            });
        }
        #region Chart

        private void DataReadChart_MouseMove(object sender, EventArgs e)
        {

        }
       
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Both command getters return empty arrays rather than null, so a caller iterating them
        /// finds nothing to send and no null to handle.
        /// </summary>
        public ICommand[] GetReadCommands(IModem modem, Hart.Universal.Device device)
        {
            return new ICommand[] { };
        }

        public ICommand[] GetWriteCommands(IModem modem, Hart.Universal.Device device)
        {
            return new ICommand[] { };
        }

        public void ReadEnds()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        public void ReadEnds(int status)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        public void WriteEnds()
        {
        }


        /// <summary>
        /// Posts the text to the function status label on the main thread, so a worker thread
        /// reporting progress can call it.
        /// </summary>
        public void SetText(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                FunctionStatusLabel.Text = text;
            });
        }

        /// <summary>
        /// Stores the bounds at once, without posting, while StepTo and Increment read them later
        /// inside their posted actions. With start equal to end their divisor is zero, which in
        /// double arithmetic yields infinity or NaN instead of an exception.
        /// </summary>
        public void SetRange(int start, int end)
        {
            ProgressMin = start;
            ProgressMax = end;
        }

        /// <summary>
        /// Always false, so a caller polling this view never sees an abort request from it.
        /// </summary>
        public bool IsAborting()
        {
            return false;
        }

        /// <summary>
        /// Maps an absolute position into 0 to 1. With a range of 100 to 300 and a value of 150,
        /// Progress becomes (150 - 100) / 200 = 0.25.
        /// </summary>
        public void StepTo(int value)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _progressBar.Progress = (value - ProgressMin) / (ProgressMax - ProgressMin);
            });
        }

        /// <summary>
        /// Adds a relative step to the current bar value. With a range of 0 to 200, Increment(10)
        /// adds 10 / 200.0 = 0.05, computed in double because the bounds are doubles.
        /// </summary>
        public void Increment(int value)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _progressBar.Progress += value / (ProgressMax - ProgressMin);
            });
        }

        /// <summary>
        /// Begin and End set the bar to empty and to full, regardless of the range stored by
        /// SetRange.
        /// </summary>
        public void Begin()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _progressBar.Progress = 0;
            });
        }

        public void End()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _progressBar.Progress = 1;
            });
        }

        #endregion



        /// <summary>
        /// Called from View. The left axis spans -5 to 105 percent with lines every 5 and labels
        /// every 10. The right axis spans -38 to 800 kPa with labels every 100. Time runs from 0 to
        /// 10 s with lines every 0.5 and labels every 1. Each series starts with 100 points.
        /// </summary>
        private void InitializeDataReadChart()
        {
            DataReadChart.XaxisLabel = AppResources.Time;
            DataReadChart.XaxisUnits = "s";
            DataReadChart.YaxisUnits = "%";
            DataReadChart.XaxisFromat = "0.00";
            DataReadChart.YaxisFromat = "0.0";
            DataReadChart.RightYaxisFromat = "0";
            DataReadChart.RightYaxisUnits = "kPa";

            DataReadChart.RightYDataMin = -38;
            DataReadChart.RightYDataMax = 800;
            DataReadChart.XDataMin = 0;
            DataReadChart.XDataMax = 10.0f;
            DataReadChart.YDataMin = -5;
            DataReadChart.YDataMax = 105;

            DataReadChart.LabelBackColor = global::Android.Graphics.Color.LightCyan;
            DataReadChart.XScaleLinesInterval = 0.5f;
            DataReadChart.XScaleLabelInterval = 1.0f;
            DataReadChart.YScaleLinesInterval = 5;
            DataReadChart.YScaleLabelInterval = 10;
            DataReadChart.RightYScaleLabelInterval = 100;

            // The series must exist before the pens, arrays and flags below are set, and before
            // any data setter or refresh runs.
            DataPPChartSeries = DataReadChart.CreateSeries();
            DataPvChartSeries = DataReadChart.CreateSeries();
            DataSpChartSeries = DataReadChart.CreateSeries();

            DataPPChartSeries.SetPen(global::Android.Graphics.Color.Black, 3f);
            DataPvChartSeries.SetPen(global::Android.Graphics.Color.Red, 3f);
            DataSpChartSeries.SetPen(global::Android.Graphics.Color.Green, 3f);

            DataPPChartSeries.SeriesData = new ChartV01.SeriesDataStruct[100];
            DataPvChartSeries.SeriesData = new ChartV01.SeriesDataStruct[100];
            DataSpChartSeries.SeriesData = new ChartV01.SeriesDataStruct[100];

            // Because PP starts hidden, the cursor labels are first hosted by SP, which is
            // visible.
            DataPPChartSeries.Hide = true;
            DataPvChartSeries.Hide = false;
            DataSpChartSeries.Hide = false;

            // RightScale ties PP to the kPa axis configured above.
            DataPPChartSeries.RightScale = true;
            DataPPChartSeries.ContinuityFlagRequired = false;
            DataPvChartSeries.ContinuityFlagRequired = false;
            DataSpChartSeries.ContinuityFlagRequired = false;
            DataPPChartSeries.PointCursorEnabled = false;
            DataPvChartSeries.PointCursorEnabled = false;
            DataSpChartSeries.PointCursorEnabled = false;

            DataReadChart.ZoomEnabled = true;
        }
        /// <summary>
        /// Writes one time value at the same index in all three series, so the series share their X
        /// positions. An index at or past a series' length is skipped without any error.
        /// </summary>
        public void DataReadChartSeriesDataX(float value, long item)
        {
            if (item < DataPPChartSeries.SeriesData.Length) DataPPChartSeries.SeriesData[item].X = value;
            if (item < DataPvChartSeries.SeriesData.Length) DataPvChartSeries.SeriesData[item].X = value;
            if (item < DataSpChartSeries.SeriesData.Length) DataSpChartSeries.SeriesData[item].X = value;
        }
        /// <summary>
        /// Each Y setter writes one point of one series and, like the X setter, ignores indices
        /// past the array length. The X and Y of a point are written by separate calls.
        /// </summary>
        public void DataPvChartSeriesDataY(float value, long item)
        {
            if (item < DataPvChartSeries.SeriesData.Length) DataPvChartSeries.SeriesData[item].Y = value;
        }
        public void DataSpChartSeriesDataY(float value, long item)
        {
            if (item < DataSpChartSeries.SeriesData.Length) DataSpChartSeries.SeriesData[item].Y = value;
        }
        public void DataPPChartSeriesDataY(float value, long item)
        {
            if (item < DataPPChartSeries.SeriesData.Length) DataPPChartSeries.SeriesData[item].Y = value;
        }
        /// <summary>
        /// Replaces all three arrays with new ones of the given length, so every point resets to
        /// default values and earlier data is lost. Set it before writing points; until then the
        /// arrays from InitializeDataReadChart hold 100 points.
        /// </summary>
        public Int64 DataReadChartLength
        {
            set
            {
                DataPPChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                DataPvChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                DataSpChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
            }
        }

        /// <summary>
        /// Sets how many points are shown, applied alike to all three series.
        /// </summary>
        public Int32 DataReadChartVisibleLength
        {
            set
            {
                DataPPChartSeries.SeriesVisibleLength = value;
                DataPvChartSeries.SeriesVisibleLength = value;
                DataSpChartSeries.SeriesVisibleLength = value;
            }
        }
        /// <summary>
        /// The X-axis setters pass values straight to the chart without posting to the main thread.
        /// DataReadChartRefresh is the member here that calls the chart's Refresh.
        /// </summary>
        public float DataReadChartXDataMax
        {
            set { DataReadChart.XDataMax = value; }
        }
        public float DataReadChartXDataMin
        {
            set { DataReadChart.XDataMin = value; }
        }
        public float DataReadChartXScaleLinesInterval
        {
            set { DataReadChart.XScaleLinesInterval = value; }
        }
        public float DataReadChartXScaleLabelInterval
        {
            set { DataReadChart.XScaleLabelInterval = value; }
        }

        /// <summary>
        /// Posts a chart refresh, then refreshes each series cursor, and only then rebuilds the
        /// cursor labels. The labels therefore read the cursor positions as they stand after the
        /// refresh.
        /// </summary>
        public void DataReadChartRefresh()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DataReadChart.Refresh();
                DataPPChartSeries.CursorRefresh();
                DataPvChartSeries.CursorRefresh();
                DataSpChartSeries.CursorRefresh();
                DataReadChartCursorLabelsRefresh();
            });
        }

        /// <summary>
        /// Clears all twelve labels first so text from a series that has since been hidden does not
        /// remain. It then puts the labels on the first visible series in the order SP, PV, PP and
        /// returns. With the defaults, PP hidden and the other two shown, SP carries time, SP and
        /// PV, and its PP label stays null.
        /// </summary>
        private void DataReadChartCursorLabelsRefresh()
        {
            DataSpChartSeries.CursorLabel1 = null;
            DataSpChartSeries.CursorLabel11 = null;
            DataSpChartSeries.CursorLabel2 = null;
            DataSpChartSeries.CursorLabel21 = null;
            DataPvChartSeries.CursorLabel1 = null;
            DataPvChartSeries.CursorLabel11 = null;
            DataPvChartSeries.CursorLabel2 = null;
            DataPvChartSeries.CursorLabel21 = null;
            DataPPChartSeries.CursorLabel1 = null;
            DataPPChartSeries.CursorLabel11 = null;
            DataPPChartSeries.CursorLabel2 = null;
            DataPPChartSeries.CursorLabel21 = null;

            if (!DataSpChartSeries.Hide)
            {
                DataSpChartSeries.CursorLabel1 = " t: " + DataSpChartSeries.PointCursor.XData.ToString("0.0") + "s";
                if (!DataPPChartSeries.Hide) DataSpChartSeries.CursorLabel11 = "PP: " + DataPPChartSeries.PointCursor.YData.ToString("0") + "kPa";
                DataSpChartSeries.CursorLabel2 = "SP: " + DataSpChartSeries.PointCursor.YData.ToString("0.0") + "%";
                if (!DataPvChartSeries.Hide) DataSpChartSeries.CursorLabel21 = "PV: " + DataPvChartSeries.PointCursor.YData.ToString("0.0") + "%";
                DataSpChartSeries.CursorLabel1Color = global::Android.Graphics.Color.Blue;
                DataSpChartSeries.CursorLabel11Color = global::Android.Graphics.Color.Black;
                DataSpChartSeries.CursorLabel2Color = global::Android.Graphics.Color.Green;
                DataSpChartSeries.CursorLabel21Color = global::Android.Graphics.Color.Red;
                return;
            }
            // Reached only when SP is hidden. PV then hosts the time, PV and optional PP labels,
            // and no SP value is shown.
            if (!DataPvChartSeries.Hide)
            {
                DataPvChartSeries.CursorLabel1 = " t: " + DataPvChartSeries.PointCursor.XData.ToString("0.0") + "s";
                if (!DataPPChartSeries.Hide) DataPvChartSeries.CursorLabel11 = "PP: " + DataPPChartSeries.PointCursor.YData.ToString("0") + "kPa";
                DataPvChartSeries.CursorLabel2 = "PV: " + DataPvChartSeries.PointCursor.YData.ToString("0.0") + "% ";
                DataPvChartSeries.CursorLabel1Color = global::Android.Graphics.Color.Blue;
                DataPvChartSeries.CursorLabel11Color = global::Android.Graphics.Color.Black;
                DataPvChartSeries.CursorLabel2Color = global::Android.Graphics.Color.Red;
                return;
            }
            // Reached only when SP and PV are both hidden; PP then carries time and pressure
            // alone. If all three series are hidden, every label stays null.
            if (!DataPPChartSeries.Hide)
            {
                DataPPChartSeries.CursorLabel1 = " t: " + DataPPChartSeries.PointCursor.XData.ToString("0.0") + "s";
                DataPPChartSeries.CursorLabel11 = "PP: " + DataPPChartSeries.PointCursor.YData.ToString("0") + "kPa";
                DataPPChartSeries.CursorLabel1Color = global::Android.Graphics.Color.Blue;
                DataPPChartSeries.CursorLabel11Color = global::Android.Graphics.Color.Black;
            }
        }
    }
}
