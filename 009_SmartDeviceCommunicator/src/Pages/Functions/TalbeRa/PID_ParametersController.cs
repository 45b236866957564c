/*
 * Builds five numeric fields for the Kp, Ti, Td, ramp and Kd values, lays them out in a grid,
 * checks them, and exchanges them with a HART device. For a read, GetReadCommands builds an
 * ApisCommand128 transaction, and ReadEnds later copies that command's values into the fields and
 * keeps its Ka. For a write, GetWriteCommands parses the field texts into an ApisCommand140
 * together with the stored Ka, and WriteEnds shows the values held by that command. Each Ends
 * method reads the command stored by its matching Get call, so that call must come first.
 */
using Hart.TalbeRa.Commands;
using Xamarin.Forms;
using Hart.CommandTransaction;
using Hart.Universal.CommandTransactions;
using Hart.Universal;
using System;
using System.Linq;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using System.Globalization;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class PID_ParametersController
    {
        //--------------------------------------------------------------------------------------------
        #region Field

        private ApisCommand128 _apisCommand128;
        private ApisCommand140 _apisCommand140;
        /// <summary>
        /// Ka has no field on screen: it is taken from the last read and sent back on each write,
        /// and stays 0 until a ReadEnds action has run.
        /// </summary>
        private float Ka;

        /// <summary>
        /// Created once in the constructor; each carries one validator that accepts only numbers up
        /// to 100.
        /// </summary>
        private readonly Entry _Kp, _Ti, _Td, _Tf, _Kd;

        #endregion
        //--------------------------------------------------------------------------------------------
        #region Public Method

        public View View()
        {
            // Each row pairs a caption with its entry and a unit label: "s" for the three time
            // values, empty for the Kp and Kd gains; the ramp row uses the localized caption but
            // shows _Tf.
            var stacks = new[]
            {                                      
                Tuple.Create("Kp:",  (View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = {_Kp, new Label(){Text="", VerticalOptions= LayoutOptions.Center} } } ),
                Tuple.Create("Ti:",  (View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = {_Ti, new Label(){Text="s", VerticalOptions= LayoutOptions.Center} } } ),
                Tuple.Create("Td:",  (View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = {_Td, new Label(){Text="s", VerticalOptions= LayoutOptions.Center} } } ),
                Tuple.Create(AppResources.Ramp + ":", (View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = {_Tf, new Label(){Text="s", VerticalOptions= LayoutOptions.Center} } } ),
                Tuple.Create("Kd:",  (View)new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = {_Kd, new Label(){Text="", VerticalOptions= LayoutOptions.Center} } } )
            };
            return FormsHelper.CreateGrid(stacks, false);
        }

        public bool IsValid()
        {
            // The nested ifs stop at the first entry that fails, so the result is true only when
            // every validator on all five entries reports valid; an entry with no validator
            // behavior would count as valid, because All on an empty sequence is true.
            if (_Kp.Behaviors.OfType<IValidatorBehavior>().All(
            b => b.IsValid))
                if (_Ti.Behaviors.OfType<IValidatorBehavior>().All(
                b => b.IsValid))
                    if (_Td.Behaviors.OfType<IValidatorBehavior>().All(
                    b => b.IsValid))
                        if (_Tf.Behaviors.OfType<IValidatorBehavior>().All(
                        b => b.IsValid))
                            return _Kd.Behaviors.OfType<IValidatorBehavior>().All(
                            b => b.IsValid);
            return false;
        }

        public ICommand[] GetReadCommands(IModem modem, Hart.Universal.Device device)
        {
            // Kept in a field so ReadEnds can read the reply; calling this again replaces the
            // earlier command.
            _apisCommand128 = new ApisCommand128(device);
            return new ICommand[] { new HartLongCommandTransaction(modem, _apisCommand128, AppSettings.PrimaryMaster) };
        }

        public ICommand[] GetWriteCommands(IModem modem, Hart.Universal.Device device)
        {
            // float.Parse throws on empty or non-numeric text, so IsValid should pass before this
            // is called; Ka is passed last, unchanged from the last read, or 0 if no read has
            // finished.
            _apisCommand140 = new ApisCommand140(device, float.Parse(_Kp.Text.ToInvariant(), CultureInfo.InvariantCulture), float.Parse(_Ti.Text.ToInvariant(), CultureInfo.InvariantCulture), float.Parse(_Td.Text.ToInvariant(), CultureInfo.InvariantCulture), float.Parse(_Tf.Text.ToInvariant(), CultureInfo.InvariantCulture), float.Parse(_Kd.Text.ToInvariant(), CultureInfo.InvariantCulture), Ka);
            return new ICommand[] { new HartLongCommandTransaction(modem, _apisCommand140, AppSettings.PrimaryMaster) };
        }
        #endregion
        //--------------------------------------------------------------------------------------------
        #region Public Method

        public void ReadEnds()
        {
            // Entry texts are set through the main thread, so this works even when the transaction
            // finishes on another thread. Td is shown with two decimals and the rest with one,
            // e.g. a Td of 0.1234 shows "0.12" and a Kp of 2.36 shows "2.4".
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _Kp.Text = _apisCommand128.Kp.ToString("0.0", CultureInfo.InvariantCulture);
                _Ti.Text = _apisCommand128.Ti.ToString("0.0", CultureInfo.InvariantCulture);
                _Td.Text = _apisCommand128.Td.ToString("0.00", CultureInfo.InvariantCulture);
                _Tf.Text = _apisCommand128.Tf.ToString("0.0", CultureInfo.InvariantCulture);
                _Kd.Text = _apisCommand128.Kd.ToString("0.0", CultureInfo.InvariantCulture);
                // Ka is set inside the queued action, so a write started before that action runs
                // still sends the old Ka.
                Ka = _apisCommand128.Ka;
            });
        }

        public void WriteEnds()
        {
            // The fields are refilled from the write command with the same formats as a read, so a
            // typed 1.26 for Kp comes back as "1.3" if the command holds the value it was given.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _Kp.Text = _apisCommand140.Kp.ToString("0.0", CultureInfo.InvariantCulture);
                _Ti.Text = _apisCommand140.Ti.ToString("0.0", CultureInfo.InvariantCulture);
                _Td.Text = _apisCommand140.Td.ToString("0.00", CultureInfo.InvariantCulture);
                _Tf.Text = _apisCommand140.Tf.ToString("0.0", CultureInfo.InvariantCulture);
                _Kd.Text = _apisCommand140.Kd.ToString("0.0", CultureInfo.InvariantCulture);
            });
        }

        #endregion
        //--------------------------------------------------------------------------------------------
        #region Constructor

        public PID_ParametersController()
        {
            {
                // All five entries are built the same way. The rule accepts any text that parses
                // under NumberStyles.Number in the invariant culture and is at most 100, so "-5"
                // passes while "" and "100.5" fail; there is no lower bound.
                var temp = new NumericTextBox()
                {
                    Text = string.Empty,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Keyboard = Keyboard.Numeric,
                };
                temp.Behaviors.Add(new CustomValidationBehavior(
                    s => float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) && value <= 100.0));
                // This NumericTextBox is stored as an Entry, which is all the other methods use
                // from it.
                _Kp = temp;
            }
            {
                var temp = new NumericTextBox()
                {
                    Text = string.Empty,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Keyboard = Keyboard.Numeric,
                };
                temp.Behaviors.Add(new CustomValidationBehavior(
                    s => float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) && value <= 100.0));
                _Ti = temp;
            }
            {
                var temp = new NumericTextBox()
                {
                    Text = string.Empty,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Keyboard = Keyboard.Numeric,
                };
                temp.Behaviors.Add(new CustomValidationBehavior(
                    s => float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) && value <= 100.0));
                _Td = temp;
            }
            {
                var temp = new NumericTextBox()
                {
                    Text = string.Empty,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Keyboard = Keyboard.Numeric,
                };
                temp.Behaviors.Add(new CustomValidationBehavior(
                    s => float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) && value <= 100.0));
                _Tf = temp;
            }
            {
                var temp = new NumericTextBox()
                {
                    Text = string.Empty,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Keyboard = Keyboard.Numeric,
                };
                temp.Behaviors.Add(new CustomValidationBehavior(
                    s => float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) && value <= 100.0));
                // _Kd gets the same rule as the others, so every field shares the 100 ceiling.
                _Kd = temp;
            }
        }
        #endregion
    }
}
