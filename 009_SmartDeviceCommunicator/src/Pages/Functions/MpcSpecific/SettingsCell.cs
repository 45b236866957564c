/*
 * Lays out one settings row horizontally: a left column stacks the title over a smaller
 * description label, and the given control sits at the right end, vertically centred, with side
 * margins. The control is changed in place, so its own layout options and margin are overwritten.
 */
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public class SettingsCell : StackLayout
    {
        public SettingsCell(string title, string description, View control)
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            var titleLabel = new Label
            {
                Text = title
            };
            var descriptionLabel = new Label
            {
                Text = description,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            // Thickness takes left, top, right, bottom: 10 units at the sides, 5 at top and
            // bottom.
            var leftLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 5, 10, 5)
            };
            leftLayout.Children.Add(titleLabel);
            leftLayout.Children.Add(descriptionLabel);
            
            control.HorizontalOptions = LayoutOptions.EndAndExpand;
            Children.Add(leftLayout);

            control.HorizontalOptions = LayoutOptions.EndAndExpand;
            control.VerticalOptions = LayoutOptions.Center;
            control.Margin = new Thickness(10, 0, 10, 0);
            Children.Add(control);
        }
    }
}
