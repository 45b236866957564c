/*
 * Builds and drives a small form for a device's transfer function and start point. The form has a
 * picker for linear or square-root and a numeric entry validated to at most 100, shown with a "%"
 * label. GetReadCommands creates commands 15 and 243, and ReadEnds copies their results into the
 * controls. GetWriteCommands builds 242 and 47 from the controls, and WriteEnds shows the values
 * those commands hold. The matching Get method must run before ReadEnds or WriteEnds, since those
 * read the stored command objects.
 */
using System;
using System.Globalization;
using System.Linq;
using Hart.Universal.Extensions;
using Hart.CommandTransaction;
using Hart.MpcSpecific.Commands;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Commands;
using Hart.Universal.Tables;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public class TransferFunctionController
    {
        #region Private field

        private Command15 _cmd15;
        private Command47 _cmd47;
        private Command242 _cmd242;
        private Command243 _cmd243;
        private readonly Picker _characteristicPicker;
        private readonly Entry _startPointRad;
        /// <summary>
        /// Start points are shown with three decimals in invariant culture, so 12.5 is shown as
        /// "12.500".
        /// </summary>
        private const string Format = "F3";

        #endregion

        #region Public methods

        /// <summary>
        /// Two grid rows: the transfer function picker, and the start-point entry with a "%" label
        /// beside it.
        /// </summary>
        public View View()
        {
            return FormsHelper.CreateGrid(new Tuple<string, View>[]
            {
                new Tuple<string, View>(AppResources.TransferFunction + ":", _characteristicPicker),
                new Tuple<string, View>(AppResources.StartPointRad + ":",
                    new StackLayout
                    {
                        Children =
                        {
                            _startPointRad,
                            new Label
                            {
                                Text = "%",
                                VerticalOptions = LayoutOptions.Center
                            }
                        },
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center
                    })
            });
        }

        #endregion

        #region Public interface

        public bool IsValid()
        {
            // A transfer function must be selected, and the validator behaviors must pass. With no
            // validator attached, All returns true, so the entry is treated as valid.
            return _characteristicPicker.SelectedIndex >= 0 &&
                   _startPointRad.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid);
        }

        public ICommand[] GetReadCommands(IModem modem, Hart.Universal.Device device)
        {
            _cmd15 = new Command15(device);
            _cmd243 = new Command243(device);
            // Command 15 supplies the transfer function code and command 243 the start point.
            return new ICommand[]
            {
                new HartLongCommandTransaction(modem, _cmd15, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _cmd243, AppSettings.PrimaryMaster)
            };
        }

        public ICommand[] GetWriteCommands(IModem modem, Hart.Universal.Device device)
        {
            // SelectedIndex is -1 until something is selected; IsValid keeps the write from being
            // built then.
            // The picker text is parsed back to the enum through its description, so the item
            // strings must match GetDescription exactly.
            var characteristicCode =
                _characteristicPicker.Items[_characteristicPicker.SelectedIndex].Parse<TransferFunctionCodes>();
            _cmd47 = new Command47(device, characteristicCode);
            // ToInvariant and the invariant culture match the validator's parse, so text the
            // validator accepted parses here too.
            _cmd242 = new Command242(device, float.Parse(_startPointRad.Text.ToInvariant(), CultureInfo.InvariantCulture));
            // The start point command is sent before the transfer function command.
            return new ICommand[]
            {
                new HartLongCommandTransaction(modem, _cmd242, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _cmd47, AppSettings.PrimaryMaster)
            };
        }

        public void ReadEnds()
        {
            // The controls are updated through BeginInvokeOnMainThread, so this method returns
            // before the picker and entry actually change.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                // If the code's description is not among the picker items, IndexOf returns -1 and
                // the picker is left unselected, which makes IsValid false.
                _characteristicPicker.SelectedIndex =
                    _characteristicPicker.Items.IndexOf(_cmd15.TransferFunctionCode.GetDescription());

                _startPointRad.Text = _cmd243.StartPointRad.ToString(Format,
                    CultureInfo.InvariantCulture);
            });
        }

        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _startPointRad.Text = _cmd242.StartPointRad.ToString(Format, CultureInfo.InvariantCulture);
                _characteristicPicker.SelectedIndex =
                    _characteristicPicker.Items.IndexOf(_cmd47.FunctionCodes.GetDescription());
            });
        }

        #endregion

        #region Public constructors

        public TransferFunctionController()
        {
            // The picker items are the enum descriptions, which both GetWriteCommands and the End
            // methods rely on to map between text and code.
            _characteristicPicker = new Picker
            {
                Items =
                {
                    TransferFunctionCodes.Linear.GetDescription(),
                    TransferFunctionCodes.SquareRoot.GetDescription()
                },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _startPointRad = new NumericTextBox
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                Behaviors =
                {
                    new CustomValidationBehavior(s =>
                    {
                        float value;
                        // The non-short-circuit & evaluates both sides; a failed parse leaves
                        // value at 0 and the result false. There is no lower bound, so "-5" passes
                        // while "100.5" fails.
                        var isValid = float.TryParse(s.ToInvariant(),
                                          NumberStyles.Number,
                                          CultureInfo.InvariantCulture,
                                          out value) & value <= 100;

                        return isValid;
                    })
                }
            };
        }

        #endregion
    }
}
