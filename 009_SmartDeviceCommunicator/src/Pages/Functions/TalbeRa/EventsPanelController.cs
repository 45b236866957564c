/*
 * Wraps two buttons, read and clear, re-raising their clicks as OnReadDataClick and
 * OnHistoryClearClick with the button as sender, and lays them out as a labelled two-row grid.
 */
using System;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class EventsPanelController
    {
        public event EventHandler OnReadDataClick;
        public event EventHandler OnHistoryClearClick;

        /// <summary>
        /// The buttons are created once per controller, so their click subscriptions stay in place
        /// each time View builds a new layout around them.
        /// </summary>
        private readonly Button ReadDataBtn = new Button { Text = AppResources.Read, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Button HistoryClearBtn = new Button { Text = AppResources.Clear, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

        public EventsPanelController()
        {
            ReadDataBtn.Clicked += ReadDataBtn_Clicked;
            HistoryClearBtn.Clicked += HistoryClearBtn_Clicked;
        }

        private void HistoryClearBtn_Clicked(object sender, EventArgs e)
        {
            OnHistoryClearClick(sender, e);
        }

        private void ReadDataBtn_Clicked(object sender, EventArgs e)
        {
            OnReadDataClick(sender, e);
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
            return Functions.Identification.FormsHelper.CreateGrid(
                                            new[] {
                Tuple.Create(AppResources.ReadDiagnosticData+":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { ReadDataBtn } } as View),
                Tuple.Create(AppResources.EventHistoryClear+":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { HistoryClearBtn } } as View),
                                            }, false);
        }
    }
}
