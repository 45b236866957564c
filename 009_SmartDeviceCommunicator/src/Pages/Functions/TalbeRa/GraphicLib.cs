/*
 * Static helpers shared by the pages here: a fixed blue-grey vertical gradient brush, and an alert
 * that can be raised from any thread.
 */
using System;

using Xamarin.Forms;
using static Java.Lang.Thread;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    // common components used on diferent pages

    // all APIS colored decorations
    public class GraphicLib
    {
        #region ApisGradientBrush()
        /// <summary>
        /// The gradient runs top to bottom down the horizontal middle, through seven stops from
        /// near white at offset 0 to the darkest blue-grey at offset 1.
        /// </summary>
        public static Brush ApisGradientBrush()
        {
            var stop = Color.FromRgb(252, 254, 255);
            var stop2 = Color.FromRgb(247, 251, 253);
            var stop3 = Color.FromRgb(228, 239, 247);
            var stop4 = Color.FromRgb(217, 228, 238);
            var stop5 = Color.FromRgb(200, 212, 217);
            var stop6 = Color.FromRgb(177, 198, 215);
            var stop7 = Color.FromRgb(166, 186, 208);
            LinearGradientBrush brush;
            brush = new LinearGradientBrush { StartPoint = new Point(0.5, 0), EndPoint = new Point(0.5, 1) };
            brush.GradientStops.Add(new GradientStop(stop, 0));
            brush.GradientStops.Add(new GradientStop(stop2, 0.146F));
            brush.GradientStops.Add(new GradientStop(stop3, 0.317F));
            brush.GradientStops.Add(new GradientStop(stop4, 0.439F));
            brush.GradientStops.Add(new GradientStop(stop5, 0.585F));
            brush.GradientStops.Add(new GradientStop(stop6, 0.797F));
            brush.GradientStops.Add(new GradientStop(stop7, 1));
            return brush;
        }
        #endregion


 
        #region MessageShow()
        /// <summary>
        /// Marshals the alert onto the main thread so that code on a background thread can call it.
        /// The alert is not awaited, so the method returns before the user dismisses it.
        /// </summary>
        public static void MessageShow(string title, string message) {
            Device.BeginInvokeOnMainThread (
               new Action (() => {
                    Application.Current.MainPage.DisplayAlert(title, message, AppResources.Ok);
                })
            );
        }
        #endregion

    }
}
