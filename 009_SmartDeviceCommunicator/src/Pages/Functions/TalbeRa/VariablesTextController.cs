/*
 * Shows read-only numeric fields for current, SP, PV and temperature, each with its unit label. A
 * pressure field is shown too when the controller is built with PressureSensor true.
 * ReadEnds(float, ...) formats five values into the fields on the main thread, so it may be called
 * from a background thread. The command methods return empty arrays and IsValid always returns
 * true, so the controller only displays values that someone else reads.
 */
using Hart.CommandTransaction;
using System;
using Xamarin.Forms;
using SmartDeviceCommunicator.Pages.Functions.Identification;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class VariablesTextController
    {
        /// <summary>
        /// The fields are read-only and start empty. Only ReadEnds(float, ...) changes their text.
        /// </summary>
        private readonly Entry _Current = new NumericTextBox { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Entry _Sp = new NumericTextBox { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Entry _Pv = new NumericTextBox { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Entry _Pt = new NumericTextBox { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Entry _Pp = new NumericTextBox { Text = string.Empty, IsReadOnly = true, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };


        /// <summary>
        /// This is fixed at construction and decides whether View builds four rows or five.
        /// </summary>
        private bool PressureSensor;

        public VariablesTextController(bool PressureSensor)
        {
            this.PressureSensor = PressureSensor;
        }

        public View View()
        {
            View layout ;
            // The two branches differ only in the last row, which is pressure in kPa. Without a
            // pressure sensor, _Pp is never placed in the layout. ReadEnds still writes its text,
            // but nothing is shown.
            if (PressureSensor)
            {
                layout = FormsHelper.CreateGrid(new[]
                {
                    new Tuple<string, View>( AppResources.Current_var+ ":",         new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Current,  new Label { Text = "mA", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                    new Tuple<string, View>( AppResources.SP_var + ":",         new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Sp,  new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                    new Tuple<string, View>( AppResources.PV_var + ":",         new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Pv,  new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                    new Tuple<string, View>( AppResources.T_var + ":",          new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Pt,  new Label { Text = "°C", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                    new Tuple<string, View>( AppResources.PP_var + ":",          new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Pp,  new Label { Text = "kPa", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center })
                }, false);
            }
            else
            {
                layout = FormsHelper.CreateGrid(new[]
                {
                    new Tuple<string, View>( AppResources.Current_var + ":",         new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Current,  new Label { Text = "mA", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                    new Tuple<string, View>( AppResources.SP_var + ":",         new StackLayout{ Orientation = StackOrientation.Horizontal, Children = {_Sp,  new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                    new Tuple<string, View>( AppResources.PV_var + ":",         new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Pv,  new Label { Text = "%", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                    new Tuple<string, View>( AppResources.T_var + ":",          new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { _Pt,  new Label { Text = "°C", VerticalOptions = LayoutOptions.Center } }, VerticalOptions = LayoutOptions.Center }),
                }, false);
            }

            return layout;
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
            Device.BeginInvokeOnMainThread(() => { });
        }
        
        /// <summary>
        /// The parameter order Current, SP, PV, PT, PP matches the fields. All are floats, so
        /// passing them in the wrong order goes unnoticed and shows values under the wrong
        /// captions.
        /// </summary>
        public void ReadEnds(float Current, float SP, float PV, float PT, float PP)
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                // Current gets two decimals and the other four get one. For example, 12.3f shows
                // as "12.30" and an SP of 50.26f as "50.3". ToString uses the current culture, so
                // the decimal separator follows the device locale.
                _Current.Text = Current.ToString("0.00");
                _Sp.Text = SP.ToString("0.0");
                _Pv.Text = PV.ToString("0.0");
                _Pt.Text = PT.ToString("0.0");
                _Pp.Text = PP.ToString("0.0");
            });
        }

        public void WriteEnds()
        {

        }
    }
}
