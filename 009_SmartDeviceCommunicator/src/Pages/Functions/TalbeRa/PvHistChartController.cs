/*
 * Wraps a native HistChartV01 chart in a Xamarin view and fills it with a histogram of counts
 * shown as percentages. The constructor creates the chart only when an Android application context
 * is available. View() sets the X axis and returns the chart in a 250-unit-high grid row.
 * PVhistDataRefresh then converts the counts, resizes the Y scale and redraws.
 */
using System;

using Xamarin.Forms;
using HistChartV01Control;

using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;

using Xamarin.Forms.Platform.Android;
using Math = System.Math;
using Android.Util;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    // Controller for History Chart page
    // This class separates Page from it's elements 
    // and gives everythink interested ability to manage it's elements properly
    public class PvHistChartController
    {
        public HistChartV01 PVofflineHistChart; // own chart object


        // Construct VIEW from data and preseted stuctures
        public PvHistChartController()
        {
            Context context = Android.App.Application.Context;

            if (context != null)
            {

                // If the context is null, PVofflineHistChart stays null and View() cannot use it.
                PVofflineHistChart = new HistChartV01(context);
            }
               
        }
        public View View()
        {
            

            var chartViewOffline = PVofflineHistChart.ToView();

            chartViewOffline.Background = Brush.Ivory; //just for debuging purpose


            InitializeChart();

            var outerGridMain = new Grid();
            outerGridMain.RowDefinitions.Add(new RowDefinition { Height = 250 });

            outerGridMain.Children.Add(chartViewOffline, 0, 0);
            


            return outerGridMain;
        }




        private void InitializeChart()
        {
            PVofflineHistChart.XaxisUnits = "%";
            PVofflineHistChart.XScaleLabelInterval = 10;
 
        }

        /// <summary>
        /// Rounds Ymax up to a multiple of ten and derives the grid from it. For example, 37.2
        /// gives YDataMax 40, labels every 4, and lines every 4 when LinesIntervalDiv is 10. A null
        /// chart is ignored.
        /// </summary>
        public void SetHistChartYmax(HistChartV01 Chart, float Ymax, int LinesIntervalDiv)
        {
            if (Chart != null)
            {
                Chart.YDataMax = 10 * (int)Math.Ceiling(Ymax / 10);
                Chart.YScaleLabelInterval = Chart.YDataMax / 10;
                Chart.YScaleLinesInterval = Chart.YDataMax / LinesIntervalDiv;
            }
        }

        /// <summary>
        /// Counts become shares of their total. For example, [1,3] gives 25% and 75%. It returns
        /// false and leaves the chart untouched when the total is not positive, including for an
        /// empty array.
        /// </summary>
        public bool PVhistDataRefresh(int[] PVdata)
        {
            float[] PVdataPercent = new float[PVdata.Length];
            int PVdataS = 0;
            for (int i = 0; i < PVdata.Length; i++)
            {
                PVdataS = PVdataS + PVdata[i];
            }
            if (PVdataS > 0)
            {
                for (int i = 0; i < PVdata.Length; i++)
                {
                    PVdataPercent[i] = 100 * (PVdata[i] / (float)PVdataS);
                }

                float Xmin = 0;
                float Xmax = 100;
                float Ymax = 10;

                PVofflineHistChart.XDataMin = Xmin;
                PVofflineHistChart.XDataMax = Xmax;
                PVofflineHistChart.NoOfParts = PVdata.Length;

                // The Y scale starts at 10% and is only raised when a bucket exceeds the current
                // maximum. With 75% as the highest value, the scale ends at 80.
                Ymax = 10;
                SetHistChartYmax(PVofflineHistChart, Ymax, 10);


                for (int i = 0; i < PVdata.Length; i++)
                {
                    if (PVdataPercent[i] > Ymax)
                    {
                        Ymax = PVdataPercent[i];
                        SetHistChartYmax(PVofflineHistChart, Ymax, 10);
                    }

                    PVofflineHistChart.SetValue(i, PVdataPercent[i]);
                }

                // Redraws once, after every bucket has been set.
                PVofflineHistChart.Refresh();

                return true;
            }
            else   
            {
                return false;
            }


        }


    }
}
