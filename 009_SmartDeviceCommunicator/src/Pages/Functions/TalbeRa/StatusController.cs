/*
 * A status panel with a device-busy label, a function-status text and a progress bar, serving as
 * the progress view. Every UI change is posted through BeginInvokeOnMainThread, so its methods can
 * be called from worker threads and the change is applied later on the main thread.
 */
using Xamarin.Forms;
using System;

using SmartDeviceCommunicator.Pages.Functions.TalbeRa;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Switch = Xamarin.Forms.Switch;


namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class StatusController : SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.IProgressView
    {
        private readonly Label DeviceStatusLabel;
        private readonly Label FunctionStatusLabel;
        private readonly ProgressBar _progressBar;

        /// <summary>
        /// The range maps integer steps onto the bar's 0–1 scale. Both values are 0 until SetRange
        /// runs, so StepTo and Increment need SetRange with end different from start first.
        /// </summary>
        private double ProgressMin;
        private double ProgressMax;

        public void SetText(string text)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => FunctionStatusLabel.Text = text);
        }

        public void SetRange(int start, int end)
        {
            ProgressMin = start;
            ProgressMax = end;

        }

        /// <summary>
        /// Always reports no abort request, so callers polling this view never stop early through
        /// it.
        /// </summary>
        public bool IsAborting()
        {
            return false;
        }

        public void StepTo(int value)
        {
            // The posted lambda reads ProgressMin and ProgressMax when it runs, not when StepTo is
            // called. Example with range 0–200: StepTo(50) shows 0.25.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _progressBar.Progress = (value - ProgressMin) / (ProgressMax - ProgressMin));
        }

        public void Increment(int value)
        {
            // Example with range 0–200: Increment(20) adds 0.1 to the bar's current value.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _progressBar.Progress += value / (ProgressMax - ProgressMin));
        }

        public void Begin()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _progressBar.Progress = 0);
        }

        public void End()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _progressBar.Progress = 1);
        }

        private bool _functionBusy;

        public bool FunctionBusy
        {
            get { return _functionBusy; }
            set
            {
                // The backing field changes at once, and the label follows later on the main
                // thread.
                _functionBusy = value;

                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    if (value)
                    {
                        DeviceStatusLabel.Text = AppResources.DeviceIsBusy;
                        DeviceStatusLabel.TextColor = Color.Red;
                    }
                    else
                    {
                        DeviceStatusLabel.Text = AppResources.DeviceIsFree;
                        DeviceStatusLabel.TextColor = Color.DarkGreen;
                    }
                });
            }
        }

        /// <summary>
        /// Builds a three-row captioned grid around the same label and bar instances created in the
        /// constructor.
        /// </summary>
        public View View()
        {
            return FormsHelper.CreateGrid(
                new[] { Tuple.Create(AppResources.DeviceStatus + ":", ((View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { DeviceStatusLabel } })),
                        Tuple.Create(AppResources.FunctionStatus + ":", ((View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { FunctionStatusLabel } })),
                        Tuple.Create(AppResources.Progress + ":", ((View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _progressBar } }))
                },
                false);
        }

        public StatusController()
        {
            // "???" is shown until FunctionBusy or SetText first sets the text.
            DeviceStatusLabel = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "???" };
            FunctionStatusLabel = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "???" };
            _progressBar = new ProgressBar { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        }
    }
}
