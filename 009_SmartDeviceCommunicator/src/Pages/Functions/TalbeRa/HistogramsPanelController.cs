/*
 * A small panel has two buttons, one to read diagnostic data and one to clear the position
 * histogram. Each button's click is passed straight on to a public event for the owning page. View
 * lays the buttons out as labelled rows of a grid.
 */
using Xamarin.Forms;
using System;
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class HistogramsPanelController
    {
		/// <summary>
		/// Both events are raised without a null check, so a handler must be attached before the
		/// matching button can be clicked.
		/// </summary>
		public event EventHandler OnPvHistogramClearClick;
        public event EventHandler OnReadDataClick;

        readonly Button PvHistogramClearBtn = new Button
        {
            Text = AppResources.Clear,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
		};
		readonly Button ReadDataBtn = new Button
		{
			Text = AppResources.Read,
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.FillAndExpand,
		};

		public HistogramsPanelController()
        {
			PvHistogramClearBtn.Clicked += PvHistogramClearBtn_Clicked;
			ReadDataBtn.Clicked += ReadDataBtn_Clicked;
        }

        private void ReadDataBtn_Clicked(object sender, EventArgs e)
        {
            // The original sender and arguments are passed on unchanged, so the handler receives
            // the Button as sender.
            OnReadDataClick(sender, e);
        }


        private void PvHistogramClearBtn_Clicked(object sender, EventArgs e)
        {
            OnPvHistogramClearClick(sender, e);
        }


        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool IsAborting()
        {
            return false;
        }

        public View View()
        {
			// Each tuple pairs a row label with the view shown beside it. Read comes first and
			// Clear second, and the grid keeps that order.
			var pairs = new[]
            {
			    
				new Tuple<string, View>(
                    AppResources.ReadDiagnosticData + ":",
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            ReadDataBtn,
                        }
                    }),
				new Tuple<string, View>(
                    AppResources.PvHistogramClear + ":",
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            PvHistogramClearBtn,
                        }
                    }),
            };

            return Identification.FormsHelper.CreateGrid(pairs, false);
            
        }
    }
}
