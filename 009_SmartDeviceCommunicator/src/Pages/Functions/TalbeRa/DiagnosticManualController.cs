/*
 * Offers a Start and a Stop button and re-raises their clicks as the OnStartClick and OnStopClick
 * events, so a page can react without touching the buttons. View puts each button alone in a
 * horizontal row labelled with the same resource text, then lays the rows out through
 * FormsHelper.CreateGrid.
 */
using System;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa {
    public class DiagnosticManualController {

        public event EventHandler OnStartClick;
        public event EventHandler OnStopClick;

        /// <summary>
        /// The button instances are created once per controller, and every call to View places
        /// these same two objects in its rows.
        /// </summary>
        private readonly Button StartBtn = new Button() {
            Text = AppResources.Start,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand

        };

        private readonly Button StopBtn = new Button() {
            Text = AppResources.Stop,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand

        };

        /// <summary>
        /// Wiring is done here, so clicks are forwarded as soon as the controller exists.
        /// </summary>
        public DiagnosticManualController() {
            this.StartBtn.Clicked += this.StartBtn_Clicked;
            this.StopBtn.Clicked += this.StopBtn_Clicked;
        }

        /// <summary>
        /// Forwards the Stop button's sender and args unchanged; the event is invoked directly, so
        /// a handler must be attached before the button can be clicked.
        /// </summary>
        private void StopBtn_Clicked(object sender, EventArgs e) {
            this.OnStopClick.Invoke(sender, e);
        }

        private void StartBtn_Clicked(object sender, EventArgs e) {
            this.OnStartClick.Invoke(sender, e);
        }

        /// <summary>
        /// Always returns false; nothing in this class tracks an abort.
        /// </summary>
        public bool IsAborting() {
            return false;
        }


        /// <summary>
        /// Each tuple pairs a row label with its row view; a null resource string becomes an empty
        /// label.
        /// </summary>
        public View View() {
            var layoutControlls = new[] {
                new Tuple<string, View>(
                    AppResources.Start ?? "", new StackLayout() {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            StartBtn,
                        }
                    }),
				new Tuple<string, View>(
                    AppResources.Stop ?? "", new StackLayout() {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            StopBtn,
                        }
                    })
            };

            return SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreateGrid(layoutControlls, false);
        }

    }
}
