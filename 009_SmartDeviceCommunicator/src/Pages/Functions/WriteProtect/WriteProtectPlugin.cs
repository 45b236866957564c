/*
 * Builds the write-protection screen for a HART device: it reads the current protection state with
 * command 15 and shows it on a switch. Toggling the switch asks for the customer security code and
 * sends command 247 with the requested state; changing the code first checks the old code with 247
 * and then sends command 246 with the old and new codes. Modal pages collect codes as hex text and
 * hand them back as four-byte CustomerSecurityCode values. The plugin class exposes the page model
 * together with the view it builds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Tables;
using Plugin.Toast;
using Plugin.Toast.Abstractions;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Base;
using SmartDeviceCommunicator.Pages.CommandsRunning;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;
using Device = Hart.Universal.Device;
using Switch = Xamarin.Forms.Switch;

namespace SmartDeviceCommunicator.Pages.Functions.WriteProtect
{
    /// <summary>
    /// Command 246 sends the old and new security codes to change the code stored in the device.
    /// </summary>
    public class Command246 : HartCommand
    {
        private readonly CustomerSecurityCode _oldCode;
        private readonly CustomerSecurityCode _newCode;

        public Command246(Device device, CustomerSecurityCode oldCode, CustomerSecurityCode newCode)
            : base(246, device, "Write protect code")
        {
            _oldCode = oldCode;
            _newCode = newCode;
        }

        public override byte[] GetData()
        {
            // The payload is eight bytes: the old code in bytes 0 to 3 and the new code in bytes 4
            // to 7.
            var data = new byte[8];

            _oldCode.Code.CopyTo(data, 0);
            _newCode.Code.CopyTo(data, 4);

            return data;
        }
    }

    /// <summary>
    /// Command 247 sends a security code together with the requested protection state, and reads
    /// back the state the device reports.
    /// </summary>
    public class Command247 : HartCommand
    {
        private readonly CustomerSecurityCode _securityCode;
        private readonly WriteProtectCodes _protectCode;

        public WriteProtectCodes WriteProtectCode { get; private set; }

        public Command247(Device device, CustomerSecurityCode securityCode, WriteProtectCodes protectCode)
            : base(247, device, "Set write protect code")
        {
            _securityCode = securityCode;
            _protectCode = protectCode;
        }

        public override byte[] GetData()
        {
            // The request is five bytes: the four code bytes followed by one byte holding the
            // protection value.
            var data = new byte[5];

            _securityCode.Code.CopyTo(data, 0);
            data[4] = (byte) _protectCode;

            return data;
        }

        public override bool SetData(byte[] data)
        {
            // Responses shorter than five bytes are rejected, and WriteProtectCode keeps its
            // previous value.
            if (data.Length < 5)
            {
                return false;
            }

            // This stores the state the device reports, which is separate from the _protectCode
            // value that was requested.
            WriteProtectCode = (WriteProtectCodes) data[4];

            return true;
        }
    }

    /// <summary>
    /// Holds a four-byte security code, stored with the most significant byte first.
    /// </summary>
    public class CustomerSecurityCode
    {
        private readonly byte[] _code = new byte[4];

        public CustomerSecurityCode(string text)
        {
            // Dashes are removed and the text is parsed as hexadecimal, so "01-02-0A-0B" gives
            // 0x01020A0B. Text that is empty or not hex throws FormatException, and more than
            // eight digits throws OverflowException.
            var byteArray = BitConverter.GetBytes(uint.Parse(text.Replace("-", ""), NumberStyles.HexNumber));

            // On a little-endian platform, GetBytes gives 0B,0A,02,01, and this reversal stores
            // 01,02,0A,0B.
            _code[0] = byteArray[3];
            _code[1] = byteArray[2];
            _code[2] = byteArray[1];
            _code[3] = byteArray[0];
        }

        public CustomerSecurityCode(byte[] buffer, int index)
        {
            // At least four bytes must remain from index onward; otherwise the constructor throws
            // before anything is copied.
            if (buffer.Length - index < 4)
            {
                throw new ArgumentException("To few bytes");
            }

            Array.Copy(buffer, index, _code, 0, 4);
        }

        public override string ToString()
        {
            // Produces dash-separated hex pairs such as "01-02-0A-0B", and the string constructor
            // can parse that text again because it strips the dashes.
            return BitConverter.ToString(_code);
        }

        /// <summary>
        /// Returns the internal array itself, so a caller that writes into it changes this code.
        /// </summary>
        public byte[] Code
        {
            get { return _code; }
        }
    }

    /// <summary>
    /// Modal page that asks for a new code twice and returns it only when both entries are valid
    /// and match.
    /// </summary>
    public class EnterNewPasswordPage : ContentPage, IPageWithResult<CustomerSecurityCode>
    {
        private readonly Entry _passwordEntry;
        private readonly Entry _passwordConfirmationEntry;
        private readonly Button _okButton;
        private readonly Button _cancelButton;

        public EnterNewPasswordPage()
        {
            _passwordEntry = new Entry
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsPassword = true,
                Keyboard = Keyboard.Default,
                Behaviors =
                {
                    new CustomValidationBehavior(s =>
                    {
                        // Valid means that, once dashes are removed, the text parses as a hex
                        // uint; empty text fails.
                        uint result;
                        return uint.TryParse(s.Replace("-", ""), NumberStyles.HexNumber, CultureInfo.CurrentCulture,
                            out result);
                    })
                }
            };

            _passwordConfirmationEntry = new Entry
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsPassword = true,
                Keyboard = Keyboard.Default,
                Behaviors =
                {
                    new CustomValidationBehavior(s =>
                    {
                        uint result;
                        return uint.TryParse(s.Replace("-", ""), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out result);
                    })
                }
            };

            _okButton = new Button
            {
                Text = "OK",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _cancelButton = new Button
            {
                Text = AppResources.Cancel,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The content is built last because GetView uses the entries and buttons created
            // above.
            Content = GetView();
        }

        private View GetView()
        {
            _okButton.Clicked += async (sender, args) =>
            {
                // PageResult is assigned before the pop, so the caller awaiting the modal reads it.
                // Both fields must pass validation and match exactly, dashes included.
                // Otherwise the result is null and no code is built.
                PageResult =
                    _passwordEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid) &&
                    _passwordConfirmationEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid) &&
                    _passwordConfirmationEntry.Text == _passwordEntry.Text
                    ? new CustomerSecurityCode(_passwordEntry.Text)
                    : null;

                await Navigation.PopModalAsync();
            };

            _cancelButton.Clicked += async (sender, args) =>
            {
                PageResult = null;
                await Navigation.PopModalAsync();
            };

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label {Text = AppResources.NewCustomSecurityCode},
                    _passwordEntry,
                    new Label {Text = AppResources.NewCustomSecurityCodeConfirmation},
                    _passwordConfirmationEntry,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            _okButton,
                            _cancelButton
                        }
                    }
                }
            };
        }

        public CustomerSecurityCode PageResult { get; private set; }
    }

    /// <summary>
    /// Modal page that asks for a single code; the flag only chooses between the old-code label and
    /// the current-code label.
    /// </summary>
    public class EnterPasswordPage : ContentPage, IPageWithResult<CustomerSecurityCode>
    {
        private readonly bool _isNewPasswordPage;
        private readonly Entry _passwordEntry;
        private readonly Button _okButton;
        private readonly Button _cancelButton;

        public EnterPasswordPage(bool isNewPasswordPage)
        {
            _passwordEntry = new Entry
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsPassword = true,
                Keyboard = Keyboard.Default,
                Behaviors =
                {
                    new CustomValidationBehavior(s =>
                    {
                        uint result;
                        return uint.TryParse(s.Replace("-", ""), NumberStyles.HexNumber, CultureInfo.CurrentCulture,
                            out result);
                    })
                }
            };

            _okButton = new Button
            {
                Text = "OK",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _cancelButton = new Button
            {
                Text = AppResources.Cancel,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _isNewPasswordPage = isNewPasswordPage;

            Content = GetView();
        }

        private View GetView()
        {
            // Validation is checked again when OK is pressed, because the entry can still hold
            // invalid text at that point.
            _okButton.Clicked += async (sender, args) =>
            {
                // Invalid text gives a null result rather than an exception from the
                // CustomerSecurityCode constructor. It is set before the pop that hands it on.
                PageResult = _passwordEntry.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid)
                    ? new CustomerSecurityCode(_passwordEntry.Text)
                    : null;

                await Navigation.PopModalAsync();
            };

            _cancelButton.Clicked += async (sender, args) =>
            {
                // A null result is how callers tell that the user cancelled.
                PageResult = null;
                await Navigation.PopModalAsync();
            };

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = _isNewPasswordPage
                            ? AppResources.OldCustomSecurityCode
                            : AppResources.CustomSecurityCode
                    },
                    _passwordEntry,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            _okButton,
                            _cancelButton
                        }
                    }
                }
            };
        }

        public CustomerSecurityCode PageResult { get; private set; }
    }

    /// <summary>
    /// Page model that reads the protection state and sends protection and code changes straight
    /// from UI events.
    /// </summary>
    public class WriteProtectPage : BaseModel
    {
        private readonly Device _device;
        private ApisCommonData _apisCommonData;
        private readonly Func<IEnumerable<ICommand>, CommandsRunningPage> _commandsRunningPageFact;

        private Command15 _cmd15;
        private Command247 _cmd247;
        private Command246 _cmd246;

        private readonly Switch _writeProtectSwitch;
        private readonly Button _changePasswordButton;

        public WriteProtectPage(IModem modem, Device device, Func<IEnumerable<ICommand>, CommandsRunningPage> commandsRunningPageFact)
        {
            _writeProtectSwitch = new Switch
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _changePasswordButton = new Button
            {
                Text = AppResources.Change,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Modem = modem;
            _device = device;
            _commandsRunningPageFact = commandsRunningPageFact;
        }

        /// <summary>
        /// Same as the other constructor, but also keeps shared data that is updated whenever the
        /// protection state is read or changed.
        /// </summary>
        public WriteProtectPage(IModem modem, Device device, ApisCommonData apisCommonData, Func<IEnumerable<ICommand>, CommandsRunningPage> commandsRunningPageFact)
        {
            _writeProtectSwitch = new Switch
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _changePasswordButton = new Button
            {
                Text = AppResources.Change,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Modem = modem;
            _device = device;
            _apisCommonData = apisCommonData;
            _commandsRunningPageFact = commandsRunningPageFact;
        }

        private IModem Modem { get; }

        /// <summary>
        /// Returns no commands, because protection changes are sent from the switch and button
        /// handlers instead of the page's write step.
        /// </summary>
        public override IEnumerable<ICommand> GetWriteCommands()
        {
            return Enumerable.Empty<ICommand>();
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void WriteCommandsDone()
        {

        }

        /// <summary>
        /// Requires GetReadCommands to have run first so that _cmd15 holds the response. The switch
        /// is updated on the main thread with its handler detached, so setting it from the device
        /// does not open the password prompt.
        /// </summary>
        public override void ReadCommandsDone()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _writeProtectSwitch.Toggled -= WriteProtectSwitchOnToggled;
                _writeProtectSwitch.IsToggled = _cmd15.WriteProtecCode == WriteProtectCodes.Yes;
                _writeProtectSwitch.Toggled += WriteProtectSwitchOnToggled;
                if (_apisCommonData != null)
                {
                    _apisCommonData.IsWriteProtected = _cmd15.WriteProtecCode;
                }
            });
        }

        /// <summary>
        /// WriteProtectPlugin calls this from its constructor; each call attaches the handlers
        /// again.
        /// </summary>
        public View GetView()
        {
            _changePasswordButton.Clicked += ChangePasswordButtonOnClicked;
            _writeProtectSwitch.Toggled += WriteProtectSwitchOnToggled;

            return new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true,
                Root = new TableRoot
                {
                    new TableSection(AppResources.Protection)
                    {
                        new ViewCell
                        {
                            View = FormsHelper.CreateGrid(
                                new[]
                                {
                                    new Tuple<string, View>(AppResources.WriteProtect + ":", _writeProtectSwitch)
                                }, false)
                        }
                    },
                    new TableSection("")
                    {
                        new ViewCell
                        {
                            View = FormsHelper.CreateGrid(
                                new[]
                                {
                                    new Tuple<string, View>(AppResources.ChangePassword + ":", _changePasswordButton)
                                }, false)
                        }
                    }
                }
            };
        }

        /// <summary>
        /// The switch has already moved when this runs, so IsToggled is the state being requested.
        /// If the prompt is cancelled (null), the switch goes back and nothing is sent.
        /// </summary>
        private async void WriteProtectSwitchOnToggled(object sender, ToggledEventArgs e)
        {
            // The page is created with false, so it shows the current-code label.
            var result = await new EnterPasswordPage(false).ShowModalAsync<EnterPasswordPage, CustomerSecurityCode>();

            if (result == null)
            {
                BackSwitchToPreviousState();
                return;
            }

            // The code entered and the switch's new position make up the request.
            _cmd247 = new Command247(_device, result,
                _writeProtectSwitch.IsToggled ? WriteProtectCodes.Yes : WriteProtectCodes.No);

            var cmdtr = new HartLongCommandTransaction(Modem, _cmd247, AppSettings.PrimaryMaster);

            var commands = new ICommand[] {cmdtr};

            // Waits until the running page closes; its bool result is ignored, and success is read
            // from the transaction status instead.
            await _commandsRunningPageFact(commands).ShowModalAsync<CommandsRunningPage, bool>();

            string toastMsg;
            // A warning counts as failure too, so only a clean status keeps the new switch
            // position.
            if (!cmdtr.Status.IsError && !cmdtr.Status.IsWarning)
            {
                toastMsg = (_writeProtectSwitch.IsToggled
                    ? AppResources.ToastUnlockSuccessBlcokadeON
                    : AppResources.ToastUnlockSuccessBlcokadeOFF);

                if (_apisCommonData != null)
                {
                    _apisCommonData.IsWriteProtected = _writeProtectSwitch.IsToggled
                        ? WriteProtectCodes.Yes
                        : WriteProtectCodes.No;
                }
            }
            else
            {
                toastMsg = AppResources.ToastUnlockFail;
                // On failure the switch goes back, so it keeps showing the last state that was
                // confirmed.
                BackSwitchToPreviousState();
            }

            TalbeRa.GraphicLib.MessageShow(AppResources.Information, toastMsg);
        }

        /// <summary>
        /// Flips the switch with its handler detached, so Toggled is not raised again. This undoes
        /// exactly one toggle, which assumes the switch has moved once since it was last confirmed.
        /// </summary>
        private void BackSwitchToPreviousState()
        {
            _writeProtectSwitch.Toggled -= WriteProtectSwitchOnToggled;
            _writeProtectSwitch.IsToggled = !_writeProtectSwitch.IsToggled;
            _writeProtectSwitch.Toggled += WriteProtectSwitchOnToggled;
        }

        public override IEnumerable<ICommand> GetReadCommands()
        {
            // A new Command15 is created on each read, and ReadCommandsDone takes the state from
            // it.
            _cmd15 = new Command15(_device);

            return new ICommand[]
            {
                new HartLongCommandTransaction(Modem, _cmd15, AppSettings.PrimaryMaster),
            };
        }

        /// <summary>
        /// Checks the old code by sending command 247 with the switch's current state, which leaves
        /// protection as it is, and asks for a new code only if that command succeeds.
        /// </summary>
        private async void ChangePasswordButtonOnClicked(object sender, EventArgs eventArgs)
        {
            var result = await new EnterPasswordPage(true).ShowModalAsync<EnterPasswordPage, CustomerSecurityCode>();

            if (result == null)
            {
                return;
            }

            var _oldCode = result;

            _cmd247 = new Command247(_device, result,
                _writeProtectSwitch.IsToggled ? WriteProtectCodes.Yes : WriteProtectCodes.No);

            var cmdtr = new HartLongCommandTransaction(Modem, _cmd247, AppSettings.PrimaryMaster);

            var commands = new ICommand[] {cmdtr};

            await _commandsRunningPageFact(commands).ShowModalAsync<CommandsRunningPage, bool>();

            // If the old code is rejected, the method returns quietly: no toast is shown and no
            // new code is asked for.
            if (cmdtr.Status.IsError || cmdtr.Status.IsWarning)
            {
                return;
            }

            var ok = await ChangePassword(_oldCode);
            var toastMsg = ok ? AppResources.ToastChangePassSuccess : AppResources.ToastChangePassFail;
            CrossToastPopUp.Current.ShowToastMessage(toastMsg, ToastLength.Short);
        }

        /// <summary>
        /// Asks for the new code and sends command 246 with the old and new codes. It returns false
        /// when the user cancels or when there is no old code, and in that case nothing is sent.
        /// </summary>
        private async Task<bool> ChangePassword(CustomerSecurityCode oldCode)
        {
            var result = await new EnterNewPasswordPage().ShowModalAsync<EnterNewPasswordPage, CustomerSecurityCode>();

            if (result == null)
            {
                return false;
            }

            var newCode = result;

            if (oldCode == null)
            {
                return false;
            }

            _cmd246 = new Command246(_device, oldCode, newCode);

            var cmdtr = new HartLongCommandTransaction(Modem, _cmd246, AppSettings.PrimaryMaster);
            var commands = new ICommand[] {cmdtr};

            await _commandsRunningPageFact(commands).ShowModalAsync<CommandsRunningPage, bool>();

            // A warning counts as failure, in the same way as in the switch handler.
            return !cmdtr.Status.IsError && !cmdtr.Status.IsWarning;
        }
    }

    /// <summary>
    /// Builds the page's view once, at construction, and exposes it alongside the page used as the
    /// model.
    /// </summary>
    public class WriteProtectPlugin : IPlugin
    {
        private readonly WriteProtectPage _writeProtectPage;

        public WriteProtectPlugin(WriteProtectPage writeProtectPage)
        {
            _writeProtectPage = writeProtectPage;
            Gui = writeProtectPage.GetView();
        }

        public View Gui { get; }

        public BaseModel Model
        {
            get { return _writeProtectPage; }
        }
    }
}
