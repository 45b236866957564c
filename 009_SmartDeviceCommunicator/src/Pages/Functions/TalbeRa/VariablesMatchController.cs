/*
 * Shows a PV/SP graphic next to an analog/manual drive-mode selector. The PvSpMatch graphic is
 * created in View, and only when the Android application context is not null. ManualSP_Enabled and
 * both ReadEnds overloads use pvSpMatch, so View must have created it first, or they throw
 * NullReferenceException. When the graphic raises OnSpMouseUp, its SP value goes out again through
 * OnSetSp. When the manual radio button changes, DriveModeTryChanged reports its new state, and
 * the owner can call ManualModeUndoChange to put analog back.
 */
using System;
using Xamarin.Forms;
using Hart.CommandTransaction;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using PvSpMatchNamespace;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class VariablesMatchController
    {
        PvSpMatch pvSpMatch;
        /// <summary>
        /// Only the manual button's CheckedChanged is handled. It fires on both check and uncheck,
        /// so the bool sent with DriveModeTryChanged is the new state.
        /// </summary>
        private RadioButton _manualDriveRadioButton = new RadioButton();
        private RadioButton _analogDriveRadioButton = new RadioButton();
        public event PvSpMatch.OnSpMouseUpHandler OnSetSp;
        public event EventHandler<bool> DriveModeTryChanged;
        public VariablesMatchController()
        {
            // Analog is the starting mode. It is set before any handler is attached, so
            // construction raises no event.
            _analogDriveRadioButton.IsChecked = true;
            _manualDriveRadioButton.CheckedChanged += _manualDriveRadioButton_CheckedChanged;
            _analogDriveRadioButton.HorizontalOptions = LayoutOptions.End;
            _manualDriveRadioButton.HorizontalOptions = LayoutOptions.End;
        }

        private void _manualDriveRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // True means manual was just selected, and false means it was cleared. A subscriber
            // must be attached, since Invoke is called directly.
            DriveModeTryChanged.Invoke(this, ((RadioButton)sender).IsChecked);
        }

        /// <summary>
        /// Checking analog is how the owner takes back a manual selection it did not accept.
        /// </summary>
        public void ManualModeUndoChange()
        {
            _analogDriveRadioButton.IsChecked = true; 
        }

        public View View()
        {
            var graphic = new Grid();
            // The graphic gets a single fixed cell, 250 high and 220 wide.
            graphic.RowDefinitions.Add(new RowDefinition { Height = 250 });
            graphic.ColumnDefinitions.Add(new ColumnDefinition() { Width = 220 });

            // With a null context the grid stays empty and pvSpMatch stays null.
            Context context = Android.App.Application.Context;
            if (context != null)
            {
                pvSpMatch = new PvSpMatch(context);
                View view = pvSpMatch.ToView();
                // ToView wraps the native view so it can be placed in a Forms grid.
                view.Background = GraphicLib.ApisGradientBrush();
                graphic.Children.Add(view, 0, 0);
                pvSpMatch.OnSpMouseUp += PvSpMatch_OnSpMouseUp;
            }
            var driveMode = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { new Label { Text = AppResources.DrivingMode, HorizontalOptions = LayoutOptions.Center },
                new Label { Text = " " },
                new Label { Text = AppResources.Analog, HorizontalOptions = LayoutOptions.Start },
                _analogDriveRadioButton,
                new Label { Text = AppResources.Manual, HorizontalOptions = LayoutOptions.Start },
                _manualDriveRadioButton
                },
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin= new Thickness(10, 0, 10, 0)
            };
            graphic.HorizontalOptions = LayoutOptions.StartAndExpand;
            graphic.Margin = new Thickness(10, 0, 10, 0);

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = {driveMode, graphic }
            };
        }
        /// <summary>
        /// This passes straight through to the graphic, so it needs View to have created pvSpMatch.
        /// </summary>
        public bool ManualSP_Enabled
        {
            get { return pvSpMatch.ManualSP_Enabled; }
            set { pvSpMatch.ManualSP_Enabled = value; }
        }

        private void PvSpMatch_OnSpMouseUp(object sender, float SP)
        {
            OnSetSp.Invoke(this, SP);
        }

        public bool IsValid()
        {
            return true;
        }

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
            Device.BeginInvokeOnMainThread(() => { pvSpMatch.Invalidate(); });
        }

        public void ReadEnds(float SP, float PV)
        {

            // SP goes into SecondaryVariable and PV into PrimaryVariable. Invalidate runs after
            // both are set, so the redraw shows both new values together.
            Device.BeginInvokeOnMainThread(() =>
            {
                pvSpMatch.SecondaryVariable = SP;
                pvSpMatch.PrimaryVariable = PV;
                pvSpMatch.Invalidate();
            });
        }

        public void WriteEnds()
        {

        }
    }
}
