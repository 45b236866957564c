/*
 * Defines a list row that shows a device's type and manufacturer stacked on the left in two
 * colours, with its tag pushed to the right on a light grey background. The three labels bind by
 * path to whatever item is the cell's BindingContext, using the names Type, Manufacturer and Tag
 * that FoundDevice exposes.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    public class CustomCell : ViewCell
    {
        /// <summary>
        /// Each bindable property defaults to its own name as text; the labels below read the bound
        /// item, not these properties.
        /// </summary>
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create("Type", typeof(string), typeof(CustomCell), "Type");

        public static readonly BindableProperty ManufacturerProperty =
            BindableProperty.Create("Manufacturer", typeof(string), typeof(CustomCell), "Manufacturer");

        public static readonly BindableProperty TagProperty =
            BindableProperty.Create("Tag", typeof(string), typeof(CustomCell), "Tag");

        public string Type
        {
            get { return (string)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public string Manufacturer
        {
            get { return (string)GetValue(ManufacturerProperty); }
            set { SetValue(ManufacturerProperty, value); }
        }
        public string Tag
        {
            get { return (string)GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        public CustomCell()
        {
            // EndAndExpand gives the tag label the leftover width, so it sits at the right edge of
            // the row.
            var tagCell = new Label
            {
                Margin = new Thickness(10, 5, 10, 5),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var typeCell = new Label { Margin = new Thickness(10, 5, 10, 5) };
            var product = new Label { Margin = new Thickness(10, 5, 10, 5) };

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var textLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { typeCell, product }
            };

            // Paths resolve against the cell's BindingContext, so any item with these property
            // names can be shown.
            typeCell.SetBinding(Label.TextProperty, "Type");
            product.SetBinding(Label.TextProperty, "Manufacturer");
            tagCell.SetBinding(Label.TextProperty, "Tag");

            layout.BackgroundColor = Color.FromHex("#eee");
            typeCell.TextColor = Color.FromHex("#f35e20");
            product.TextColor = Color.FromHex("503026");

            layout.Children.Add(textLayout);
            layout.Children.Add(tagCell);

            View = layout;
        }
    }
}
