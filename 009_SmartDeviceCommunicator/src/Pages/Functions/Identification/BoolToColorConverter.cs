/*
 * Turns a bool binding value into a color: true gives the default color and false gives red.
 * Converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value) ? Xamarin.Forms.Color.Default : Xamarin.Forms.Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
