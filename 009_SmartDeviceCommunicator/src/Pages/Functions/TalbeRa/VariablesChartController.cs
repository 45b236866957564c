/*
 * Draws a chart of PV, SP and PP process history on Android with its option controls, and supplies
 * a HART read transaction for a device. The constructor sets control defaults before attaching
 * their handlers. View() then creates the three chart series, so it must run before any checkbox,
 * cursor or data member touches them. Callers assign ProcessValueHistoryList and call UpdateView,
 * which copies a time window of that list into ProcessValueHistoryTable using PvSpChartBase and
 * ChartScrollValue. HistoryChartUpdate then loads the table into the series, sets X positions,
 * continuity breaks and axis range, and redraws; the slider, picker and clear button all finish in
 * UpdateView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Hart.Universal;
using Hart.CommandTransaction;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Android.Content;
using ChartV01Namespace;


namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class VariablesChartController
    {
        /// <summary>
        /// Created anew on each GetReadCommands call and kept so it outlives the returned
        /// transaction array.
        /// </summary>
        Hart.Universal.Commands.Command3 _command3;

        /// <summary>
        /// Only created when the Android application context is non-null; every chart member below
        /// dereferences it.
        /// </summary>
        public ChartV01 PvSpChart = null;
        /// <summary>
        /// Slider position 0..100 picking where the visible window sits in the recorded span: 100
        /// puts the newest sample at the right edge, 0 shows the oldest window.
        /// </summary>
        public int ChartScrollValue = 100;
        /// <summary>
        /// Set by UpdateView to the list index where the left window boundary was found, or 0 when
        /// the whole history fits or no boundary is found.
        /// </summary>
        public int PvHistListOffset = 0;
        /// <summary>
        /// Width of the visible time window in seconds, chosen by the picker; it also becomes the X
        /// axis maximum in HistoryChartUpdate.
        /// </summary>
        public int PvSpChartBase = 60; //seconds

        /// <summary>
        /// The three series share X values and array length, and are assigned in
        /// InitializePvSpChart, so they are null until View() runs.
        /// </summary>
        public ChartV01.SeriesClass SpChartSeries;
        public ChartV01.SeriesClass PvChartSeries;
        public ChartV01.SeriesClass PPChartSeries;

        Slider Time_Slider = new Slider();
        Picker Time_Picker = new Picker();
        CheckBox PvEnableBox = new CheckBox();
        CheckBox SpEnableBox = new CheckBox();
        CheckBox PPEnableBox = new CheckBox();
        CheckBox CursorEnableBox = new CheckBox();
        Label PP_Label = new Label() { Text = "PP", VerticalOptions = LayoutOptions.Center, Margin = new Thickness(5, 5, 0, 5) };
        readonly Button ClearBtn = new Button() { Text = AppResources.Clear, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

        public event EventHandler DataClearButtonClicked;

        /// <summary>
        /// Write-only; the changes are posted to the UI thread, so the constructor can set them
        /// without being on that thread.
        /// </summary>
        bool PressureSensorEnabled
        {
            set
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    PPEnableBox.IsEnabled = value;
                    PPEnableBox.IsVisible = value;
                    PP_Label.IsVisible = value;
                });

            }
        }

        /// <summary>
        /// Each control gets its default value before its handler is attached, so no handler
        /// (several of which use series not yet created) fires during construction.
        /// </summary>
        public VariablesChartController(bool PressureSensor)
        {
            var _context1 = Android.App.Application.Context;

            if (_context1 != null)
            { PvSpChart = new ChartV01(_context1); }

            Time_Slider.Minimum = 0;
            Time_Slider.Maximum = 100;
            // Starts at 100 to match ChartScrollValue, so the newest data is shown first.
            Time_Slider.Value = 100;
            Time_Slider.ValueChanged += Time_Slider_ValueChanged;
            Time_Slider.MinimumWidthRequest = 200;
            Time_Slider.WidthRequest = 200;

            Time_Picker.Items.Add("10s");
            Time_Picker.Items.Add("60s");
            Time_Picker.Items.Add("10min");
            Time_Picker.Items.Add("60min");

            Time_Picker.MinimumWidthRequest = 100;
            Time_Picker.WidthRequest = 100;
            // Index 1 is "60s", matching the PvSpChartBase default of 60.
            Time_Picker.SelectedIndex = 1;
            Time_Picker.SelectedIndexChanged += Time_Picker_SelectedIndexChanged;

            PvEnableBox.IsChecked = true;
            SpEnableBox.IsChecked = true;
            // These defaults match the series Hide flags set in InitializePvSpChart: PV and SP
            // shown, PP hidden.
            PPEnableBox.IsChecked = false;
            PvEnableBox.CheckedChanged += PvEnableBox_CheckedChanged;
            SpEnableBox.CheckedChanged += SpEnableBox_CheckedChanged;
            PPEnableBox.CheckedChanged += PPEnableBox_CheckedChanged;
            CursorEnableBox.CheckedChanged += CursorEnableBox_CheckedChanged;

            ClearBtn.Clicked += ClearBtn_Clicked;

            // With no pressure sensor the PP checkbox and its label are hidden and disabled, so
            // the PP series stays hidden.
            PressureSensorEnabled = PressureSensor;
        }

        /// <summary>
        /// The event is raised before the redraw, so anything its handler does to the history list
        /// shows in the chart that UpdateView then builds.
        /// </summary>
        private void ClearBtn_Clicked(object sender, EventArgs e)
        {
            DataClearButtonClicked(this, e);
            UpdateView();
        }

        /// <summary>
        /// Turns the point cursor on or off on all three series together; the chart is not
        /// refreshed here, so the change appears on the next redraw.
        /// </summary>
        private void CursorEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var check = (CheckBox)sender;
            if (check.IsChecked)
            {
                PPChartSeries.PointCursorEnabled = true;
                PvChartSeries.PointCursorEnabled = true;
                SpChartSeries.PointCursorEnabled = true;
            }
            else
            {
                PPChartSeries.PointCursorEnabled = false;
                PvChartSeries.PointCursorEnabled = false;
                SpChartSeries.PointCursorEnabled = false;
            }
        }

        /// <summary>
        /// PP is the only series drawn against the right axis (RightScale in InitializePvSpChart),
        /// so the right axis scale is shown exactly when PP is.
        /// </summary>
        private void PPEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var check = (CheckBox)sender;
            if (check.IsChecked)
            {
                PvSpChart.RightAxisScale = true; 
            }
            else
            {
                PvSpChart.RightAxisScale = false;
            }

            PPChartSeries.Hide = !check.IsChecked;
            PvSpChart.Refresh();
        }

        private void SpEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var check = (CheckBox)sender;
            SpChartSeries.Hide = !check.IsChecked;
            PvSpChart.Refresh();
        }

        private void PvEnableBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var check = (CheckBox)sender;
            PvChartSeries.Hide = !check.IsChecked;
            PvSpChart.Refresh();
        }


        /// <summary>
        /// The slider value is truncated to an int before it is stored and the window is rebuilt.
        /// </summary>
        private void Time_Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var slider = (Slider)sender;
            ChartScrollValue = (int)slider.Value;

            UpdateView();
        }

        /// <summary>
        /// Maps the picker text to window seconds: 10s gives 10, 60s gives 60, 10min gives 600,
        /// 60min gives 3600. Text that matches no case leaves PvSpChartBase unchanged but still
        /// redraws.
        /// </summary>
        private void Time_Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var value = picker.Items[picker.SelectedIndex];

            switch (value)
            {
                case "10s":
                    PvSpChartBase = 10;
                    break;
                case "60s":
                    PvSpChartBase = 60;
                    break;
                case "10min":
                    PvSpChartBase = 600;
                    break;
                case "60min":
                    PvSpChartBase = 3600;
                    break;
            }

            UpdateView();
        }

        /// <summary>
        /// Builds the PV, SP, PP and cursor toggles in one horizontal row. The PP label is the
        /// shared field, so PressureSensorEnabled can hide it.
        /// </summary>
        public View ChartOptionsCheckView()
        {
            var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            PvEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            PvEnableBox.Margin = new Thickness(0, 0, 5, 0);
            SpEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            SpEnableBox.Margin = new Thickness(0, 0, 5, 0);
            PPEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            PPEnableBox.Margin = new Thickness(0, 0, 5, 0);
            CursorEnableBox.HorizontalOptions = LayoutOptions.StartAndExpand;
            CursorEnableBox.Margin = new Thickness(0, 0, 5, 0);

            stackLayout.Children.Add(new Label { Text = "PV", VerticalOptions = LayoutOptions.Center, Margin = new Thickness(5, 5, 0, 5) });
            stackLayout.Children.Add(PvEnableBox);
            stackLayout.Children.Add(new Label { Text = "SP", VerticalOptions = LayoutOptions.Center, Margin = new Thickness(5, 5, 0, 5) });
            stackLayout.Children.Add(SpEnableBox);
            stackLayout.Children.Add(PP_Label);
            stackLayout.Children.Add(PPEnableBox);
            stackLayout.Children.Add(new Label { Text = AppResources.Cursor, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(15, 5, 0, 5) });
            stackLayout.Children.Add(CursorEnableBox);

            return stackLayout;
        }

        public View ChartTimeView()
        {
            var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Time_Picker.HorizontalOptions = LayoutOptions.StartAndExpand;
            Time_Picker.Margin = new Thickness(0, 0, 5, 0);

            stackLayout.Children.Add(new Label { Text = AppResources.TimeBase, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(5, 5, 0, 5) });
            stackLayout.Children.Add(Time_Picker);

            return stackLayout;
        }

        public View ChartTimeSliderView()
        {
            var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Time_Slider.HorizontalOptions = LayoutOptions.EndAndExpand;
            Time_Slider.Margin = new Thickness(0, 0, 5, 0);

            stackLayout.Children.Add(new Label { Text = AppResources.Time, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(5, 5, 0, 5) });
            stackLayout.Children.Add(Time_Slider);

            return stackLayout;
        }

        /// <summary>
        /// Pairs the history caption with the clear button, whose click raises
        /// DataClearButtonClicked.
        /// </summary>
        public View ChartHistoryView()
        {
            var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            stackLayout.Children.Add(new Label { Text = AppResources.WorkHistory, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(5, 5, 0, 5) });
            stackLayout.Children.Add(ClearBtn);

            return stackLayout;
        }


        /// <summary>
        /// Subscribes cursor label updates to pointer movement, creates the series, and wraps the
        /// chart in a grid row 300 units high. It then stacks it below the four option rows.
        /// </summary>
        public View View()
        {
            PvSpChart.MouseMove += PvSpChart_MouseMove;
            InitializePvSpChart();
            var chartView = PvSpChart.ToView();
            chartView.Background = Brush.Ivory;
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = 300 });
            grid.Children.Add(chartView, 0, 0);

            return FormsHelper.CreateGroup(ChartOptionsCheckView(), ChartTimeView(),
                ChartTimeSliderView(), ChartHistoryView(), grid);
        }

        /// <summary>
        /// Left axis runs from -5 to 105 percent, a margin around 0..100. The right axis from -38
        /// to 800 kPa is used only by PP. The 100-element data arrays are placeholders that
        /// PvSpChartLength replaces on the first history update.
        /// </summary>
        private void InitializePvSpChart()
        {
            //--------------PV SP CHART initialize start----------
            PvSpChart.XaxisLabel = AppResources.Time;
            PvSpChart.XaxisUnits = "s";
            PvSpChart.YaxisUnits = "%";
            PvSpChart.XaxisFromat = "0.0";
            PvSpChart.YaxisFromat = "0.0";
            PvSpChart.RightYaxisFromat = "0";
            PvSpChart.RightYaxisUnits = "kPa";
            PvSpChart.RightYDataMin = -38;
            PvSpChart.RightYDataMax = 800;            
            PvSpChart.XDataMin = 0;
            PvSpChart.XDataMax = 80;
            PvSpChart.YDataMin = -5;
            PvSpChart.YDataMax = 105;
            PvSpChart.LabelBackColor = Android.Graphics.Color.LightCyan;

            PvSpChart.XScaleLinesInterval = 5;
            PvSpChart.XScaleLabelInterval = 10;
            PvSpChart.YScaleLinesInterval = 5;
            PvSpChart.YScaleLabelInterval = 10;
            PvSpChart.RightYScaleLabelInterval = 100;

            PPChartSeries = PvSpChart.CreateSeries();
            PvChartSeries = PvSpChart.CreateSeries();
            SpChartSeries = PvSpChart.CreateSeries();

            // Pen colours match the cursor label colours: PP black, PV red, SP green.
            PPChartSeries.SetPen(Android.Graphics.Color.Black, 3);
            PvChartSeries.SetPen(Android.Graphics.Color.Red, 3);
            SpChartSeries.SetPen(Android.Graphics.Color.Green, 3);

            PPChartSeries.SeriesData = new ChartV01.SeriesDataStruct[100];
            PvChartSeries.SeriesData = new ChartV01.SeriesDataStruct[100];
            SpChartSeries.SeriesData = new ChartV01.SeriesDataStruct[100];

            PPChartSeries.Hide = true;
            PvChartSeries.Hide = false;
            SpChartSeries.Hide = false;

            PPChartSeries.RightScale = true;

            // Each point's continuity flag decides whether it is joined to the previous point;
            // ChartTimeAxisUpdate fills these flags.
            PPChartSeries.ContinuityFlagRequired = true;              
            PvChartSeries.ContinuityFlagRequired = true;
            SpChartSeries.ContinuityFlagRequired = true;

            PPChartSeries.PointCursorEnabled = false;
            PvChartSeries.PointCursorEnabled = false;
            SpChartSeries.PointCursorEnabled = false;
            
            PvSpChart.ZoomEnabled = true;
            //--------------PV SP CHART initialize end----------
        }
        /// <summary>
        /// Cursors are refreshed after the chart is redrawn, and the labels last, because the
        /// labels read each series' PointCursor values.
        /// </summary>
        public void PvSpChartRefresh()
        { 
            PvSpChart.Refresh();
            PPChartSeries.CursorRefresh();
            PvChartSeries.CursorRefresh();
            SpChartSeries.CursorRefresh();
        
            PvSpChartCursorLabelsRefresh();
        }

        private void PvSpChart_MouseMove(object sender, EventArgs e)
        {
            PvSpChartCursorLabelsRefresh();
        }

        /// <summary>
        /// Clears every label on all three series first, so labels from a series that is now hidden
        /// do not linger. Then all labels go onto the first visible series in the order SP, PV, PP,
        /// so only one label set is drawn. Example: SP hidden, PV and PP shown gives labels on PV:
        /// time, PP in kPa, PV in percent. With all three hidden, no labels are set.
        /// </summary>
        private void PvSpChartCursorLabelsRefresh()
        {
            SpChartSeries.CursorLabel1 = null;
            SpChartSeries.CursorLabel11 = null;
            SpChartSeries.CursorLabel2 = null;
            SpChartSeries.CursorLabel21 = null;
            PvChartSeries.CursorLabel1 = null;
            PvChartSeries.CursorLabel11 = null;
            PvChartSeries.CursorLabel2 = null;
            PvChartSeries.CursorLabel21 = null;
            PPChartSeries.CursorLabel1 = null;
            PPChartSeries.CursorLabel11 = null;
            PPChartSeries.CursorLabel2 = null;
            PPChartSeries.CursorLabel21 = null;
            
            if (!SpChartSeries.Hide)
            {
                // The time shown is the X of the cursor on the series carrying the labels; the PP
                // and PV values are read from those series' own cursors.
                SpChartSeries.CursorLabel1 = " t: " + SpChartSeries.PointCursor.XData.ToString("0.0") + "s";
                if (!PPChartSeries.Hide)
                {
                    SpChartSeries.CursorLabel11 = "PP: " + PPChartSeries.PointCursor.YData.ToString("0") + "kPa";
                }
                SpChartSeries.CursorLabel2 = "SP: " + SpChartSeries.PointCursor.YData.ToString("0.0") + "%";
                if (!PvChartSeries.Hide)
                {
                    SpChartSeries.CursorLabel21 = "PV: " + PvChartSeries.PointCursor.YData.ToString("0.0") + "%";
                }                

                SpChartSeries.CursorLabel1Color = Android.Graphics.Color.Blue;
                SpChartSeries.CursorLabel11Color = Android.Graphics.Color.Black;
                SpChartSeries.CursorLabel2Color = Android.Graphics.Color.Green;
                SpChartSeries.CursorLabel21Color = Android.Graphics.Color.Red;
            }
            else
            {
                if (!PvChartSeries.Hide)
                {
                    PvChartSeries.CursorLabel1 = " t: " + PvChartSeries.PointCursor.XData.ToString("0.0") + "s";
                    if (!PPChartSeries.Hide)
                    {
                        PvChartSeries.CursorLabel11 = "PP: " + PPChartSeries.PointCursor.YData.ToString("0") + "kPa";
                    }
                    PvChartSeries.CursorLabel2 = "PV: " + PvChartSeries.PointCursor.YData.ToString("0.0") + "% ";

                    PvChartSeries.CursorLabel1Color = Android.Graphics.Color.Blue;
                    PvChartSeries.CursorLabel11Color = Android.Graphics.Color.Black;
                    PvChartSeries.CursorLabel2Color = Android.Graphics.Color.Red;
                }
                else
                {
                    if (!PPChartSeries.Hide)
                    {
                        PPChartSeries.CursorLabel1 = " t: " + PPChartSeries.PointCursor.XData.ToString("0.0") + "s";
                        PPChartSeries.CursorLabel11 = "PP: " + PPChartSeries.PointCursor.YData.ToString("0") + "kPa";

                        PPChartSeries.CursorLabel1Color = Android.Graphics.Color.Blue;
                        PPChartSeries.CursorLabel11Color = Android.Graphics.Color.Black;
                    }

                }
            }

        }

        /// <summary>
        /// Writes one shared X value at the same index in all three series so their points line up.
        /// An index at or past an array's length is ignored for that series.
        /// </summary>
        public void PvSpChartSeriesDataX(float value, long item)
        { //X value
            if (item < PPChartSeries.SeriesData.Length)
            {
                PPChartSeries.SeriesData[item].X = value;
            }
            if (item < PvChartSeries.SeriesData.Length)
            {
                PvChartSeries.SeriesData[item].X = value;
            }
            if (item < SpChartSeries.SeriesData.Length)
            {
                SpChartSeries.SeriesData[item].X = value;
            }         
        }

        /// <summary>
        /// Each Y setter writes only its own series and, like the X setter, ignores indexes past
        /// the array end.
        /// </summary>
        public void PvChartSeriesDataY(float value, long item)
        { //Y value
            if (item < PvChartSeries.SeriesData.Length)
            {
                PvChartSeries.SeriesData[item].Y = value;
            }
        }

        public void SpChartSeriesDataY(float value, long item)
        { //Y value
            if (item < SpChartSeries.SeriesData.Length)
            {
                SpChartSeries.SeriesData[item].Y = value;
            }
        }

        public void PPChartSeriesDataY(float value, long item)
        { //Y value
            if (item < PPChartSeries.SeriesData.Length)
            {
                PPChartSeries.SeriesData[item].Y = value;
            }
        }

        /// <summary>
        /// Sets the same join-to-previous flag on all three series at this index.
        /// </summary>
        public void PvSpChartSeriesContinuity(bool value, long item)
        {
            if (item < PPChartSeries.SeriesData.Length)
            {
                PPChartSeries.SeriesData[item].continuity = value;
            }
            if (item < PvChartSeries.SeriesData.Length)
            {
                PvChartSeries.SeriesData[item].continuity = value;
            }
            if (item < SpChartSeries.SeriesData.Length)
            {
                SpChartSeries.SeriesData[item].continuity = value;
            }        
        }

        /// <summary>
        /// Replaces all three data arrays with new ones of the given length, dropping earlier
        /// points and resetting every X, Y and continuity flag. It must be set before points for a
        /// new table are written.
        /// </summary>
        public long PvSpChartLength
        {
            set
            {
                PPChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                PvChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];
                SpChartSeries.SeriesData = new ChartV01.SeriesDataStruct[value];

            }
        }

        /// <summary>
        /// Number of points the chart draws from each series.
        /// </summary>
        public int PvSpChartVisibleLength
        {
            set
            {
                PPChartSeries.SeriesVisibleLength = value;
                PvChartSeries.SeriesVisibleLength = value;
                SpChartSeries.SeriesVisibleLength = value;
            }    
        }

        public float PvSpChartXDataMax
        {
            set
            {
                PvSpChart.XDataMax = value;
            }
        }

        public float PvSpChartXDataMin
        {
            set
            {
                PvSpChart.XDataMin = value;
            }
        }

        public float PvSpChartXScaleLinesInterval
        {
            set
            {
                PvSpChart.XScaleLinesInterval = value;
            }
        }

        public float PvSpChartXScaleLabelInterval
        {
            set
            {
                PvSpChart.XScaleLabelInterval = value;
            }
        }

        /// <summary>
        /// Full recorded history, in the time order UpdateView assumes (first entry oldest).
        /// UpdateView does nothing while this is null.
        /// </summary>
        public List<ApisCommonData.ProcessValueHistoryStruct> ProcessValueHistoryList = null;
        /// <summary>
        /// The slice currently drawn. UpdateView rebuilds it on every call, so the initial
        /// 75-element array only matters if the list is empty from the start.
        /// </summary>
        public ApisCommonData.ProcessValueHistoryStruct[] ProcessValueHistoryTable = new ApisCommonData.ProcessValueHistoryStruct[75];

        /// <summary>
        /// Exceptions raised while slicing or drawing are caught and discarded here, so callers of
        /// UpdateView never see them.
        /// </summary>
        public void UpdateView()
        {
            try
            {
                if (ProcessValueHistoryList != null)
                {
                    if (ProcessValueHistoryList.Count > 0)
                    {
                        // Span in seconds from the oldest to the newest recorded sample. With a
                        // single sample the span is 0, so the whole history fits in one window.
                        float TimeDelta = TimeLib.TimeFunctions.DeltaTimeSeconds((ProcessValueHistoryList[ProcessValueHistoryList.Count - 1]).DateTime, (ProcessValueHistoryList[0]).DateTime);
                        // Right end of the window; stays at the newest sample unless the search
                        // below finds the scroll position.
                        int IndexP = ProcessValueHistoryList.Count - 1;

                        // Whole history is no longer than the window: the table takes every sample
                        // and offset is 0.
                        if (TimeDelta <= PvSpChartBase)
                        {
                            PvHistListOffset = 0;
                            ProcessValueHistoryTable = new ApisCommonData.ProcessValueHistoryStruct[ProcessValueHistoryList.Count];
                        }
                        else
                        {
                            // Right window edge in seconds after the first sample. It ranges from
                            // PvSpChartBase at scroll 0 to the full span at scroll 100. Example: a
                            // 300 s span with a 60 s base and scroll 50 gives 50*240/100+60 = 180.
                            float TimePointer1 = ((ChartScrollValue * (TimeDelta - PvSpChartBase)) / 100) + PvSpChartBase;
                            // Finds the first sample at or after the right edge whose predecessor
                            // lies before it. Example: samples 1 s apart and an edge of 180 give
                            // IndexP 180.
                            for (int index1 = 1; index1 < ProcessValueHistoryList.Count; index1++)
                            {

                                if (TimeLib.TimeFunctions.DeltaTimeSeconds(ProcessValueHistoryList[index1].DateTime, (ProcessValueHistoryList[0]).DateTime) >= TimePointer1 &&
                                    TimeLib.TimeFunctions.DeltaTimeSeconds(ProcessValueHistoryList[index1 - 1].DateTime, (ProcessValueHistoryList[0]).DateTime) < TimePointer1)
                                {
                                    IndexP = index1;
                                    break;
                                }
                            }
                            // Walks back from IndexP to the first sample at or after the left
                            // edge, which is one window earlier. The table spans from the sample
                            // before that boundary through IndexP, hence the +2. If no boundary is
                            // found, the table starts at the first sample.
                            ProcessValueHistoryTable = new ApisCommonData.ProcessValueHistoryStruct[IndexP + 1];
                            // The fallback used when the backward search finds no left boundary:
                            // the table runs from the first sample to IndexP.
                            PvHistListOffset = 0;
                            for (int index1 = IndexP; index1 > 0; index1--)
                            {
                                if (TimeLib.TimeFunctions.DeltaTimeSeconds(ProcessValueHistoryList[index1].DateTime, (ProcessValueHistoryList[0]).DateTime) >= TimePointer1 - PvSpChartBase &&
                                    TimeLib.TimeFunctions.DeltaTimeSeconds(ProcessValueHistoryList[index1 - 1].DateTime, (ProcessValueHistoryList[0]).DateTime) < TimePointer1 - PvSpChartBase)
                                {
                                    // Continuing the example, a left edge of 120 finds index1 120,
                                    // so the table holds 180-120+2 = 62 samples, list entries 119
                                    // through 180.
                                    ProcessValueHistoryTable = new ApisCommonData.ProcessValueHistoryStruct[IndexP - index1 + 2];
                                    PvHistListOffset = index1;
                                    break;
                                }
                            }
                        }
                        // Fills the table from its end backwards, with the last slot taking
                        // list[IndexP]. If the table were longer than the samples up to IndexP,
                        // the leading slots would repeat the entry after them.
                        for (int index1 = 0; index1 < ProcessValueHistoryTable.Length; index1++)
                        {
                            if ((IndexP - index1) >= 0)
                            {
                                ProcessValueHistoryTable[ProcessValueHistoryTable.Length - index1 - 1] = ProcessValueHistoryList[IndexP - index1];
                            }
                            else
                            {
                                ProcessValueHistoryTable[ProcessValueHistoryTable.Length - index1 - 1] = ProcessValueHistoryTable[ProcessValueHistoryTable.Length - index1];
                            }
                        }
                    }//  if (ProcessValueHistoryList.Count > 0) end
                    // The chart is redrawn from the table built above.
                    HistoryChartUpdate();
                }
            }
            catch {}
        }



        /// <summary>
        /// Timestamps of the current table, one per series point, rebuilt by HistoryChartUpdate
        /// before ChartTimeAxisUpdate reads them.
        /// </summary>
        DateTime[] ChartTimeData;

        /// <summary>
        /// With left true, X is seconds since the first table sample, so data starts at 0 and grows
        /// rightward. Otherwise X is shifted so the last sample sits at PvSpChartBase and earlier
        /// ones lie to its left. Example: base 60 and a table spanning 61 s put the first point at
        /// -1 and the last at 60.
        /// </summary>
        void ChartTimeAxisUpdate(bool left)
        {
            float tempDataSeconds = 0;
            float tempDataSecondsOld = 0;
            for (int i = 0; i < ChartTimeData.Length; i++)
            {
                if (left)
                { //time-scale normalize
                    tempDataSeconds = TimeLib.TimeFunctions.DeltaTimeSeconds(ChartTimeData[i], ChartTimeData[0]);
                }
                else
                { //time-scale normalize and right shift
                    tempDataSeconds = TimeLib.TimeFunctions.DeltaTimeSeconds(ChartTimeData[i], ChartTimeData[0]) -
                    TimeLib.TimeFunctions.DeltaTimeSeconds(ChartTimeData[ChartTimeData.Length - 1], ChartTimeData[0]) + PvSpChartBase;
                }

                PvSpChartSeriesDataX(tempDataSeconds, i);

                // Point 0 has no predecessor and keeps the false continuity flag of the freshly
                // allocated arrays.
                if (i > 0)
                {
                    // The segment into point i is broken when the previous or current verified
                    // value is 0, or the current one is 2.
                    if (ProcessValueHistoryTable[i - 1].verified == 0 ||
                         ProcessValueHistoryTable[i].verified == 0 ||
                         ProcessValueHistoryTable[i].verified == 2)
                    {
                        PvSpChartSeriesContinuity(false, i);
                    }
                    else
                    {
                        PvSpChartSeriesContinuity(true, i);
                    }

                    // A gap of more than 6 seconds between neighbouring points also breaks the
                    // line, even when both are verified.
                    if ((float)(tempDataSeconds - tempDataSecondsOld) > 6f)
                    {
                        PvSpChartSeriesContinuity(false, i);
                    }
                }

                tempDataSecondsOld = tempDataSeconds;
            }//for loop
        }

        /// <summary>
        /// Called only from UpdateView, after the table is built. It reallocates the series, loads
        /// Y values and timestamps, positions X, then sets the visible length and X axis before one
        /// refresh.
        /// </summary>
        private void HistoryChartUpdate()
        {
            int deltaX;
            float maxTime = 100f;
            float minTime= 0f;

            PvSpChartLength = ProcessValueHistoryTable.Length;

            ChartTimeData = new DateTime[ProcessValueHistoryTable.Length];

            for (int index = 0; index < ProcessValueHistoryTable.Length; index++)
            {

                PPChartSeriesDataY(ProcessValueHistoryTable[index].PP, index);
                PvChartSeriesDataY(ProcessValueHistoryTable[index].PV, index);
                SpChartSeriesDataY(ProcessValueHistoryTable[index].SP, index);

                ChartTimeData[index] = ProcessValueHistoryTable[index].DateTime;
            }

            // When the whole list fits in the table, the data is left-aligned from 0; otherwise it
            // is right-aligned so the newest shown sample is at the window edge.
            ChartTimeAxisUpdate((ProcessValueHistoryList.Count <= ProcessValueHistoryTable.Length));

            if (ProcessValueHistoryList.Count <= ProcessValueHistoryTable.Length)
            {
                // With an empty list this is 0 and neither branch below runs, so nothing is drawn
                // and the X range keeps its last values.
                PvSpChartVisibleLength = ProcessValueHistoryList.Count;

                if (ProcessValueHistoryList.Count == 1)
                {
                    minTime = 0;
                    maxTime = PvSpChartBase;
                    PvSpChartXDataMin = minTime;
                    PvSpChartXDataMax = maxTime;
                    PvSpChartXScaleLinesInterval = 5;
                    PvSpChartXScaleLabelInterval = 10;
                }
                // Only the maximum is set here; XDataMin keeps its last value. Grid spacing is
                // ceil(base/16) with labels at twice that: 60 s gives 4 and 8, 10 s gives 1 and 2,
                // 600 s gives 38 and 76, 3600 s gives 225 and 450.
                if (ProcessValueHistoryList.Count > 1)
                {
                    maxTime = PvSpChartBase;
                    PvSpChartXDataMax = maxTime;
                    deltaX = (int)Math.Ceiling((maxTime - minTime) / 16);
                    PvSpChartXScaleLinesInterval = deltaX;
                    PvSpChartXScaleLabelInterval = deltaX * 2;
                }
            }
            else
            {
                // The table can hold one sample before the left edge, so all of its points are
                // made visible.
                PvSpChartVisibleLength = ProcessValueHistoryTable.Length;
                maxTime = PvSpChartBase;
                PvSpChartXDataMax = maxTime;
                deltaX = (int)Math.Ceiling((maxTime - minTime) / 16);
                PvSpChartXScaleLinesInterval = deltaX;
                PvSpChartXScaleLabelInterval = deltaX * 2;
            }

            PvSpChartRefresh();         
        }


        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Returns a single long-frame transaction carrying Command3 for the given device, sent
        /// through the modem as AppSettings.PrimaryMaster.
        /// </summary>
        public ICommand[] GetReadCommands(IModem modem, Hart.Universal.Device device)
        {
            _command3 = new Hart.Universal.Commands.Command3(device);
            return new ICommand[]
				{ 
                    new HartLongCommandTransaction(modem, _command3,AppSettings.PrimaryMaster)
                    
				};
        }

        /// <summary>
        /// No writes: an empty array is returned.
        /// </summary>
        public ICommand[] GetWriteCommands(IModem modem, Hart.Universal.Device device)
        {
            return new Hart.CommandTransaction.ICommand[0];
        }

        public void ReadEnds() 
        {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        public void ReadEnds(float SP, float PV)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
            });
        }
        public void WriteEnds()
        {

        }
    }
}
