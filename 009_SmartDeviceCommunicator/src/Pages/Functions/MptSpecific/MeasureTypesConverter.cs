/*
 * Lets a Xamarin.Forms binding show a MeasureTypeCodes value as its description and turn a chosen
 * description back into the code by parsing it. Convert throws if the value is not a
 * MeasureTypeCodes.
 */
using System;
using System.Globalization;
using Hart.Universal.Extensions;
using Hart.MptSpecific;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class MeasureTypesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((MeasureTypeCodes)value).GetDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString().Parse<MeasureTypeCodes>(false, null);
        }
    }
}
