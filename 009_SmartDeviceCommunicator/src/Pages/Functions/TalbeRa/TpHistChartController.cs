/*
 * Shows a native Android histogram of temperature distribution inside a Xamarin.Forms layout. The
 * constructor creates the chart, View wraps it in a grid and sets the X axis to °C, and
 * TPhistDataRefresh turns instrument counts into percentage bars across -50 to 100 °C.
 * SetHistChartYmax rounds the Y axis up to tens as data arrive.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using HistChartV01Control;

using Xamarin.Forms.Platform.Android;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class TpHistChartController
    {
        #region "Variables"

        #region "controls"
        public HistChartV01 TPofflineHistChart;
        #endregion
        #endregion
        /// <summary>
        /// The chart is created only when the Android application context is available; otherwise
        /// the field stays null, and View and TPhistDataRefresh, which use it without a check,
        /// depend on that context.
        /// </summary>
        public TpHistChartController()
        {
            var ctx = Android.App.Application.Context;
            if (ctx != null)
            {
                TPofflineHistChart = new HistChartV01(ctx);
            }
        }
        /// <summary>
        /// Converts the native chart to a Forms view, applies the axis settings, and hosts it in a
        /// grid row 250 units tall.
        /// </summary>
        public Xamarin.Forms.View View() 
        {
            var androidView = TPofflineHistChart.ToView();
            androidView.Background = Xamarin.Forms.Brush.Ivory;
            InitializeChart();
            Xamarin.Forms.Grid grid = new Xamarin.Forms.Grid();
            grid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = 250});
            grid.Children.Add(androidView, 0, 0);
            return grid;
        }
        private void InitializeChart()
        {
            // x axis properties
            TPofflineHistChart.XaxisUnits = "°C";
            TPofflineHistChart.XScaleLabelInterval = 20;  // interval of axis scale
        }
        /// <summary>
        /// Rounds Ymax up to a multiple of ten: Ymax 23.4 gives a ceiling of 3, so YDataMax is 30
        /// with a label every 3.
        /// </summary>
        public void SetHistChartYmax(HistChartV01 Chart, float Ymax, int LinesIntervalDiv)
        {
            if (Chart != null)
            {
                // round up to nearest 10
                Chart.YDataMax = 10 * (int)(System.Math.Ceiling(Ymax / 10));
                Chart.YScaleLabelInterval = Chart.YDataMax / 10f;  // interval of axis scale
                Chart.YScaleLinesInterval = Chart.YDataMax / LinesIntervalDiv;  // interval of lines
            }
        }
        // Distribution point data refresh according to instrument data
        public void TPhistDataRefresh(int[] TPdata)
        {
            int TPdataSum = 0;
            float[] TPdataPer = new float[TPdata.Length];
            // set it to -50 to 100 °C and 10%
            for (int i = 0; i < TPdata.Length; i++)
            {
                TPdataSum = TPdataSum + TPdata[i];
            }
            // An empty or all-zero array sums to 0, so the chart is left unchanged rather than
            // dividing by zero.
            if (TPdataSum > 0)
            {
                for (int i = 0; i < TPdata.Length; i++)
                {

                    // Each bin becomes its share of the total, so counts of 1 and 3 give 25 and
                    // 75.
                    TPdataPer[i] = 100 * ((float)TPdata[i] / TPdataSum);
                }
                float xMin = -50;  // scale minimum
                float xMax = 100;  // scale maximum
                float yMax = 10;  // scale maximum
                TPofflineHistChart.XDataMin = xMin;
                TPofflineHistChart.XDataMax = xMax;
                TPofflineHistChart.NoOfParts = TPdata.Length;
                yMax = 10;  // at least 10
                SetHistChartYmax(TPofflineHistChart, yMax, 10);
                // The Y axis starts at 10 and is raised whenever a bin goes above it, so a 75%
                // peak ends at a YDataMax of 80.
                for (int i = 0; i < TPdata.Length; i++)
                {
                    if (TPdataPer[i] > yMax)
                    {
                        yMax = TPdataPer[i];
                        SetHistChartYmax(TPofflineHistChart, yMax, 10);
                    }
                    TPofflineHistChart.SetValue(i, TPdataPer[i]);
                }
                TPofflineHistChart.Refresh();
            }
        }
    }
}
