/*
 * Grid that stacks content in a single column, one section under another. Each AddSection call
 * appends Auto-height rows at the bottom and places its children there. RowNo is the shared
 * counter for the next free row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace SmartDeviceCommunicator.Controls
{
     public class SectionGrid : Grid
    {
        /// <summary>
        /// Index of the next row to fill. It matches RowDefinitions.Count only while every row is
        /// added through AddSection.
        /// </summary>
        int RowNo;
        public SectionGrid()
        {
            RowNo = 0;
            VerticalOptions = LayoutOptions.Fill;
            HorizontalOptions = LayoutOptions.Fill;
        }

        /// <summary>
        /// Adds three rows: a heading label, a divider line, then the view. For example, the first
        /// call fills rows 0, 1 and 2 and leaves RowNo at 3.
        /// </summary>
        public void AddSection(string Description, View View)
        {
            RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            Children.Add(new Label
            {
                Text = Description,
                TextColor = Color.DeepSkyBlue,
                Margin = new Thickness(20, 5, 5, 5)
            }, 0, RowNo++);

            RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            Children.Add(new Line
            {
                Stroke = Brush.DeepSkyBlue,
                X1 =  0,
                Y1 = 0,
                X2 = 1000,
                Y2 = 0
            }, 0, RowNo++);

            RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
            Children.Add(View, 0, RowNo++);
        }

        /// <summary>
        /// Adds the view in one new row, with no heading or divider.
        /// </summary>
        public void AddSection(View View)
        {
            RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });


            Children.Add(View, 0, RowNo++);
        }

    }
}
