/*
 * Builds a function panel with two status labels and five action buttons (down, up, stroke, auto,
 * reset), and forwards each button click to a public event so the owner carries out the action.
 * Status comes in through the write-only properties FunctionStatus and FunctionBusy. Their label
 * and button changes are queued with Device.BeginInvokeOnMainThread, so callers may set them from
 * a background thread. The command methods return empty arrays and IsValid always returns true, so
 * this controller contributes no HART commands of its own.
 */
using Hart.CommandTransaction;
using System;
using Xamarin.Forms;
using SmartDeviceCommunicator.Pages.Functions.Identification;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class FunctionsController
    {
        public event EventHandler OnDownClick;
        public event EventHandler OnUpClick;
        public event EventHandler OnStrokeClick;
        public event EventHandler OnAutoClick;
        public event EventHandler OnResetClick;

        /// <summary>
        /// Both labels show "???" until FunctionBusy or FunctionStatus is first set.
        /// DeviceStatusLabel is written only by FunctionBusy.
        /// </summary>
        private readonly Label DeviceStatusLabel = new Label { Text = "???", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label FunctionStatusLabel = new Label { Text = "???", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

        private readonly Button _downButton;
        private readonly Button _upButton;
        private readonly Button _strokeButton;
        private readonly Button _autoButton;
        private readonly Button _resetButton;

        public FunctionsController()
        {
            // These image names are repeated in FunctionBusy's false branch, which restores them.
            // Keep the two lists matching.
            _downButton = new Button { Text = AppResources.Down, ImageSource = "EmptyChamber.png", VerticalOptions = LayoutOptions.Center };
            _upButton = new Button { Text = AppResources.Up, ImageSource = "FullChamber.png", VerticalOptions = LayoutOptions.Center };
            _strokeButton = new Button { Text = AppResources.Stroke, ImageSource = "Start.png", VerticalOptions = LayoutOptions.Center };
            _autoButton = new Button { Text = AppResources.Auto, ImageSource = "Start.png", VerticalOptions = LayoutOptions.Center };
            _resetButton = new Button { Text = AppResources.Reset, ImageSource = "refresh.png", VerticalOptions = LayoutOptions.Center };


            _downButton.Clicked += _downButton_Clicked;
            _upButton.Clicked += _upButton_Clicked;
            _strokeButton.Clicked += _strokeButton_Clicked;
            _autoButton.Clicked += _autoButton_Clicked;
            _resetButton.Clicked += _resetButton_Clicked;
        }

        /// <summary>
        /// Each handler calls Invoke directly, so the matching event needs a subscriber before its
        /// button is clicked. With none, Invoke throws NullReferenceException.
        /// </summary>
        private void _resetButton_Clicked(object sender, EventArgs e)
        {
            OnResetClick.Invoke(sender, e);
        }

        private void _autoButton_Clicked(object sender, EventArgs e)
        {
            OnAutoClick.Invoke(sender, e);
        }

        private void _strokeButton_Clicked(object sender, EventArgs e)
        {
            OnStrokeClick.Invoke(sender, e);
        }

        private void _upButton_Clicked(object sender, EventArgs e)
        {
            OnUpClick.Invoke(sender, e);
        }

        private void _downButton_Clicked(object sender, EventArgs e)
        {
            OnDownClick.Invoke(sender, e);
        }

        /// <summary>
        /// Each call builds a new layout, but it holds the same label and button instances every
        /// time.
        /// </summary>
        public View View()
        {
            // This gives two rows, device status and function status, each captioned from a
            // resource string with ":" added.
            var layout = FormsHelper.CreateGrid(new[] 
            {
                new Tuple<string, View>( AppResources.DeviceStatus + ":", new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { DeviceStatusLabel }, VerticalOptions = LayoutOptions.Center }),
                new Tuple<string, View>( AppResources.FunctionStatus + ":", new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { FunctionStatusLabel }, VerticalOptions = LayoutOptions.Center }),
                
            }, false);

            // Each "?? \"\"" turns a missing resource caption into an empty string before it
            // reaches CreatePosition.
            View group = FormsHelper.CreateGroup(new View[]
            {
                FormsHelper.CreatePosition(AppResources.ActuatorDown ?? "", _downButton),               
                FormsHelper.CreatePosition(AppResources.ActuatorUp ?? "", _upButton),
                FormsHelper.CreatePosition(AppResources.StrokeNormalization ?? "", _strokeButton),
                FormsHelper.CreatePosition(AppResources.Autotuning ?? "", _autoButton),
                FormsHelper.CreatePosition(AppResources.HardwareReset ?? "", _resetButton)
            });

            // The status grid is placed above the button group.
            return FormsHelper.CreateGroup(new View[] { layout, group });
        }

        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// An empty array means there is nothing to read. The same holds for the write commands
        /// below.
        /// </summary>
        public ICommand[] GetReadCommands(IModem modem, Hart.Universal.Device device)
        {
            return new ICommand[0];
        }

        public ICommand[] GetWriteCommands(IModem modem, Hart.Universal.Device device)
        {
            return new ICommand[0];
        }

        public void ReadEnds()
        {
            Device.BeginInvokeOnMainThread(() => { });
        }

        public void ReadEnds(int status)
        {

            Device.BeginInvokeOnMainThread(() => { });
        }

        /// <summary>
        /// This property is write-only. The label changes only once the main thread runs the queued
        /// action, which can be after the setter has returned.
        /// </summary>
        public string FunctionStatus
        {
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    FunctionStatusLabel.Text = value;
                });
            }
        }

        /// <summary>
        /// True only marks the device label as busy, in red, and leaves the buttons as they are.
        /// False also sets every button's text to dark green and puts back its constructor image,
        /// then marks the device as free in dark green.
        /// </summary>
        public bool FunctionBusy
        {
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (value)
                    {
                        DeviceStatusLabel.Text = AppResources.DeviceIsBusy;
                        DeviceStatusLabel.TextColor = Color.Red;
                    }
                    else
                    {
                        _downButton.TextColor = Color.DarkGreen;
                        _upButton.TextColor = Color.DarkGreen;
                        _strokeButton.TextColor = Color.DarkGreen;
                        _autoButton.TextColor = Color.DarkGreen;
                        _resetButton.TextColor = Color.DarkGreen;

                        _downButton.ImageSource = "EmptyChamber.png";
                        _upButton.ImageSource = "FullChamber.png";
                        _strokeButton.ImageSource = "Start.png";
                        _autoButton.ImageSource = "Start.png";
                        _resetButton.ImageSource = "refresh.png";


                        DeviceStatusLabel.Text = AppResources.DeviceIsFree;
                        DeviceStatusLabel.TextColor = Color.DarkGreen;
                    }
                });
            }
        }

        /// <summary>
        /// GetWriteCommands supplies no commands, so there is nothing for this method to finish.
        /// </summary>
        public void WriteEnds()
        {

        }
    }
}
