/*
 * Builds the control panel for online diagnostics as a grid of labelled rows, each holding one
 * button, and forwards each button's click to a matching public event so the owning page can run
 * the device operation. The constructor hooks every button to a private handler that re-raises the
 * event with the original sender and arguments. View then lays the buttons out. The flag passed to
 * the constructor picks the layout: true gives five rows (read plus four clear actions), false
 * gives only the read and manual-errors rows.
 */
using SmartDeviceCommunicator.Pages.Functions.Identification;
using System;
using Xamarin.Forms;


namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class DiagnosticOnlineController
    {
        /// <summary>
        /// Set once in the constructor and read only by View. True selects the full five-row layout
        /// and false the two-row layout.
        /// </summary>
        private bool ServiceDiagnostic;

        /// <summary>
        /// Subscribers receive the clicked Button as sender and the click's EventArgs unchanged,
        /// because each forwarder below passes both straight through.
        /// </summary>
        public event EventHandler OnManualErrorsClearClick;
        public event EventHandler OnHartCounterClearClick;
        public event EventHandler OnLoopTimesClearClick;
        public event EventHandler OnHartTimesClearClick;
        public event EventHandler OnReadDataClick;

        /// <summary>
        /// Built once in field initialisers, which run before the constructor body, so the
        /// constructor can attach Clicked handlers to them. The four clear buttons share the
        /// localised Clear text and the same layout options, and the read button uses the Read
        /// text. All of them fill their row horizontally.
        /// </summary>
        readonly Button
            ManualErrorsClearBtn = new Button
            {
                Text = AppResources.Clear,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            },
            HartCounterClearBtn = new Button
            {
                Text = AppResources.Clear,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            },
            LoopTimesClearBtn = new Button
            {
                Text = AppResources.Clear,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            },
            HartTimesClearBtn = new Button
            {
                Text = AppResources.Clear,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            },
             ReadDataBtn = new Button
            {
                Text = AppResources.Read,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

        /// <summary>
        /// Stores the layout flag and subscribes each of the five buttons to its own forwarder.
        /// This happens once per instance, so one click raises exactly one event.
        /// </summary>
        public DiagnosticOnlineController(bool ServiceDiagnostic)
        {
            this.ServiceDiagnostic = ServiceDiagnostic;
            ManualErrorsClearBtn.Clicked += ManualErrorsClearBtn_Clicked;
            HartCounterClearBtn.Clicked += HartCounterClearBtn_Clicked;
            LoopTimesClearBtn.Clicked += LoopTimesClearBtn_Clicked;
            HartTimesClearBtn.Clicked += HartTimesClearBtn_Clicked;
            ReadDataBtn.Clicked += ReadDataBtn_Clicked;
        }

        /// <summary>
        /// Passes the read button's click on to OnReadDataClick. The four handlers below do the
        /// same for their own button and event.
        /// </summary>
        private void ReadDataBtn_Clicked(object sender, EventArgs e)
        {
            OnReadDataClick.Invoke(sender, e);
        }

        private void HartTimesClearBtn_Clicked(object sender, EventArgs e)
        {
            OnHartTimesClearClick.Invoke(sender, e);
        }

        private void LoopTimesClearBtn_Clicked(object sender, EventArgs e)
        {
            OnLoopTimesClearClick.Invoke(sender, e);
        }

        private void HartCounterClearBtn_Clicked(object sender, EventArgs e)
        {
            OnHartCounterClearClick.Invoke(sender, e);
        }

        private void ManualErrorsClearBtn_Clicked(object sender, EventArgs e)
        {
            OnManualErrorsClearClick.Invoke(sender, e);
        }

        /// <summary>
        /// Always returns false, whatever the panel's state.
        /// </summary>
        public bool IsAborting()
        {
            return false;
        }


        /// <summary>
        /// Each call returns a new grid from FormsHelper.CreateGrid with autoSize false, but it
        /// reuses the same button instances created in the field initialisers. Every row pairs a
        /// label with a horizontal StackLayout wrapping one button.
        /// </summary>
        public View View()

        {
            View retView;
            // The full layout has read, manual errors, HART counter, loop times and HART times
            // rows, in that order. Each label falls back to an empty string when the resource
            // lookup gives null, so a missing translation leaves the label blank instead of
            // passing null to the grid.
            if (ServiceDiagnostic == true)
            {
                retView = FormsHelper.CreateGrid(new[]
                {
                    new Tuple<string, View>(AppResources.ReadDiagnosticData ?? "",
                                            new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,                             
                                                    VerticalOptions = LayoutOptions.Center,                                       
                                                    Children =
                                                        {
                                                            ReadDataBtn,
                                                        }
                                                }),

                    new Tuple<string, View>(AppResources.ManualErrorsClear ?? "",
                                            new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    Children =
                                                        {
                                                            ManualErrorsClearBtn,
                                                        }
                                                }),


                    new Tuple<string, View>(AppResources.HartCounterClear ?? "",
                                            new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    Children =
                                                        {
                                                            HartCounterClearBtn,
                                                        }

                                                }),

                    new Tuple<string, View>(AppResources.LoopTimesClear ?? "",
                                            new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    Children =
                                                        {
                                                            LoopTimesClearBtn,
                                                        }

                                                }),

                     new Tuple<string, View>(AppResources.HartTimesClear ?? "",
                                            new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    Children =
                                                        {
                                                            HartTimesClearBtn,
                                                        }

                                                }),

                }, autoSize: false);
            }
            else
            {
                // The reduced layout has only the read and manual-errors rows. The other three
                // buttons still exist and keep their Clicked handlers, but they are not placed in
                // this view, so their events cannot be raised from this layout.
                retView = FormsHelper.CreateGrid(new[]
                {
                    new Tuple<string, View>(AppResources.ReadDiagnosticData ?? "",
                                            new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,                             
                                                    VerticalOptions = LayoutOptions.Center,                                       
                                                    Children =
                                                        {
                                                            ReadDataBtn,
                                                        }
                                                }),

                    new Tuple<string, View>(AppResources.ManualErrorsClear ?? "",
                                            new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    Children =
                                                        {
                                                            ManualErrorsClearBtn,
                                                        }
                                                }),

                }, autoSize: false);

            }


            return retView;

        }
    }
}
