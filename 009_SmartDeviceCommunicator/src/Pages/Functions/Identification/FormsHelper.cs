/*
 * Static builders for form layouts. CreatePosition puts a label, an input view and an optional
 * unit in one horizontal row. CreateGrid places label/view pairs in a two-column grid, and
 * CreateGroup stacks views vertically with the shared margin. The views passed in have their
 * options and margins overwritten and are added as children of the returned layout.
 */
using System;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class FormsHelper
    {
        public static StackLayout CreatePosition(string label, View element, View unit = null)
        {
            var sl = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
            };

            // EndAndExpand pushes the element to the right end of the row, after the label.
            element.HorizontalOptions = LayoutOptions.EndAndExpand;
            element.Margin = new Thickness(10, 0, 10, 0);

            sl.Children.Add(new Label
            {
                Text = label,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5, 10, 5)
            });

            sl.Children.Add(element);
            if (unit != null)
            {
                // When a unit follows, the element's margin is replaced. It gets no horizontal
                // gap, so the unit sits right against it, and it gets 10 above and below instead.
                element.Margin = new Thickness(0, 10, 0, 10);
                unit.Margin = new Thickness(0, 5, 10, 5);
                sl.Children.Add(unit);
            }

            return sl;
        }

        /// <summary>
        /// Convenience overload that wraps the unit text in a vertically centered Label.
        /// </summary>
        public static StackLayout CreatePosition(string label, View element, string unit)
        {
            return CreatePosition(label, element,
                new Label { Text = unit, VerticalOptions = LayoutOptions.Center });
        }

        public static Grid CreateGrid(Tuple<string, View>[] viewWithLabels, bool autoSize = false)
        {
            var grid = new Grid
            {
                Margin = new Thickness(10, 5, 10, 5)
            };

            // Only column 0 gets a definition here, 1.2 star wide; the views go into column 1.
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1.2, GridUnitType.Star)
            });

            var rowCounter = 0;
            foreach (var row in viewWithLabels)
            {
                grid.Children.Add(new Label { VerticalOptions = LayoutOptions.Center, Text = row.Item1 }, 0,
                    rowCounter);
                grid.Children.Add(row.Item2, 1,
                    rowCounter);


                // Row definitions are added only when autoSize is set, one Auto row per pair, so
                // each row fits its content; otherwise no row definitions are declared.
                if (autoSize)
                {
                    grid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(0, GridUnitType.Auto)
                    });
                }


                rowCounter++;
            }

            return grid;
        }

        public static View CreateGroup(params View[] elements)
        {
            var grid = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 5, 10, 5)
            };

            foreach (var element in elements)
            {
                grid.Children.Add(element);
            }

            return grid;
        }
    }
}
