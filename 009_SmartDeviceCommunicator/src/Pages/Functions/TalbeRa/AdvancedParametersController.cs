/*
 * Builds a Xamarin.Forms settings section of switches and numeric entries and exchanges their
 * values with a device through HART long-frame transactions built from ApisCommand objects. View
 * lays the controls out in three groups. GetReadCommands and GetWriteCommands build transaction
 * lists whose members depend on the device type and software revision. After those transactions
 * run, ReadEnds and WriteEnds copy the command objects' values back into the controls on the main
 * thread. The command fields are shared between the list builders and the matching *Ends method,
 * so GetReadCommands must come before ReadEnds and GetWriteCommands before WriteEnds.
 */
using System;
using System.Linq;
using Hart.TalbeRa.Commands;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Xamarin.Forms;
using System.Globalization;
using Device = Hart.Universal.Device;
using Switch = Xamarin.Forms.Switch;
using View = Xamarin.Forms.View;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class AdvancedParametersController
    {
        /// <summary>
        /// Each command field holds the object from the latest GetReadCommands or GetWriteCommands
        /// call, and ReadEnds or WriteEnds reads it later. Until the builder has run, the field is
        /// null, and the main-thread update in the *Ends method would throw a
        /// NullReferenceException.
        /// </summary>
        ApisCommand129 _apisCommand129;
        ApisCommand130 _apisCommand130;
        ApisCommand131 _apisCommand131;
        ApisCommand141 _apisCommand141;
        ApisCommand142 _apisCommand142;
        ApisCommand143 _apisCommand143;
        ApisCommand144 _apisCommand144;
        ApisCommand145 _apisCommand145;
        ApisCommand218 _apisCommand218;
        ApisCommand219 _apisCommand219;

        /// <summary>
        /// The controls are readonly and created once per controller. Every View call puts these
        /// same instances into freshly built grids, so values entered or read survive a rebuild of
        /// the layout.
        /// </summary>
        private readonly Switch _ClampL = new Switch { IsToggled = false, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Switch _ClampH = new Switch { IsToggled = false, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Switch _RevIN = new Switch { IsToggled = false, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Switch _RevOUT = new Switch { IsToggled = false, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

        /// <summary>
        /// The entry is valid when the text parses as a float under the invariant culture and the
        /// value is at most 75. There is no lower bound, so "-5" passes and "80" fails. Empty text
        /// fails the parse and is therefore invalid.
        /// </summary>
        private readonly Entry _PressA = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Xamarin.Forms.Keyboard.Numeric,
            Behaviors = { new CustomValidationBehavior((s) => { float val; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out val) && val <= 75; })}
        };

        private readonly Entry _PressB = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Xamarin.Forms.Keyboard.Numeric,
            Behaviors = {new CustomValidationBehavior((s) => { float val; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out val) && val <= 75; })}
        };

        /// <summary>
        /// Valid only from 0 to 100 inclusive. For example, "100" passes, while "100.1" and "-1"
        /// fail.
        /// </summary>
        private readonly Entry _PvLo = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Xamarin.Forms.Keyboard.Numeric,
            Behaviors = {new CustomValidationBehavior((s) => { float val; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out val) && val <= 100 && val >= 0; })}
        };

        private readonly Entry _PvHi = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Xamarin.Forms.Keyboard.Numeric,
            Behaviors = {new CustomValidationBehavior((s) => { float val; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out val) && val <= 100 && val >= 0; })}
        };

        /// <summary>
        /// The limit switch levels use the same 0 to 100 inclusive percent range as the PV limits.
        /// </summary>
        private readonly Entry _LimitSwitchLo = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Xamarin.Forms.Keyboard.Numeric,
            Behaviors = {new CustomValidationBehavior((s) => { float val; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out val) && val <= 100 && val >= 0; })}
        };

        private readonly Entry _LimitSwitchHi = new NumericTextBox
        {
            Text = string.Empty,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Keyboard = Xamarin.Forms.Keyboard.Numeric,
            Behaviors = {new CustomValidationBehavior((s) => { float val; return float.TryParse(s.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out val) && val <= 100 && val >= 0; })}
        };

        /// <summary>
        /// These group views are kept as fields so that View can set their initial visibility and
        /// ReadEnds can later show or hide the limit switch group.
        /// </summary>
        private View _groupPressParams;
        private View _groupMainParams;
        private View _groupLimitSwitch;


        /// <summary>
        /// Each of the two rows pairs a resource label with a horizontal stack holding the entry
        /// and a "%" suffix label.
        /// </summary>
        View GroupLimitSwitch()
        {
            return FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.LimitSwitchLo + ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _LimitSwitchLo, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } } }),
                new Tuple<string, View>(AppResources.LimitSwitchHi + ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _LimitSwitchHi, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } } }),
            }, false);
        }

        /// <summary>
        /// The trailing labels here are empty, so the pressure entries show no unit, unlike the
        /// percent rows.
        /// </summary>
        View GroupPressParams()
        {
            return FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.PressA + ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _PressA, new Label { Text = "", VerticalOptions = LayoutOptions.Center } } }),
                new Tuple<string, View>(AppResources.PressB + ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _PressB, new Label { Text = "", VerticalOptions = LayoutOptions.Center } } }),
            }, false);
        }

        /// <summary>
        /// The first four rows pair a switch with an ON_OFF caption. The last two rows hold the low
        /// and high limit entries with a "%" suffix.
        /// </summary>
        View GroupMainParams()
        {
            return FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.ClampL + ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _ClampL, new Label { Text = AppResources.ON_OFF, VerticalOptions = LayoutOptions.Center } } }),
                new Tuple<string, View>(AppResources.ClampH+ ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _ClampH, new Label { Text = AppResources.ON_OFF, VerticalOptions = LayoutOptions.Center } } }),
                new Tuple<string, View>(AppResources.RevIn+ ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _RevIN, new Label { Text = AppResources.ON_OFF, VerticalOptions = LayoutOptions.Center } } }),
                new Tuple<string, View>(AppResources.RevOut+ ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _RevOUT, new Label { Text = AppResources.ON_OFF, VerticalOptions = LayoutOptions.Center } } }),
                new Tuple<string, View>(AppResources.LimitLo + ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _PvLo, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } } }),
                new Tuple<string, View>(AppResources.LimitHi + ":", new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { _PvHi, new Label { Text = "%", VerticalOptions = LayoutOptions.Center } } }),
            }, false);
        }

        /// <summary>
        /// All three groups are rebuilt on every call, and only the newest instances are stored.
        /// The pressure group is shown only for APIS2XX devices. The limit switch group starts
        /// hidden until ReadEnds sets its visibility from command 219.
        /// </summary>
        public View View(Device device)
        {
            _groupPressParams = GroupPressParams();
            _groupMainParams = GroupMainParams();
            _groupLimitSwitch = GroupLimitSwitch();

            _groupPressParams.IsVisible = device.IsAPIS2XX();
            _groupLimitSwitch.IsVisible = false;

            return FormsHelper.CreateGroup(_groupPressParams, _groupMainParams, _groupLimitSwitch);
        }

        public bool IsValid()
        {
            // Checks all six entries whether or not their group is visible. Within each entry,
            // every behaviour that implements IValidatorBehavior must report valid. An entry with
            // no such behaviour counts as valid, because All over an empty sequence is true.
            return new[] { _PressA, _PressB, _PvLo, _PvHi, _LimitSwitchLo, _LimitSwitchHi }.All(
                e => e.Behaviors.OfType<IValidatorBehavior>().All(b => b.IsValid));
        }

        /// <summary>
        /// Always creates all five read commands, but only queues some of them. The order is 129
        /// (APIS2XX only), then 130, 131 and 145, then 219 when the software revision is 36 or
        /// higher. For example, an APIS2XX device at revision 36 gets five transactions, and any
        /// other device at revision 35 gets three.
        /// </summary>
        public ICommand[] GetReadCommands(IModem modem, Device device)
        {
            _apisCommand129 = new ApisCommand129(device);
            _apisCommand130 = new ApisCommand130(device);
            _apisCommand131 = new ApisCommand131(device);
            _apisCommand145 = new ApisCommand145(device);
            _apisCommand219 = new ApisCommand219(device);

            // The list starts empty and grows by Concat(...).ToArray(), which makes a new array
            // each time. This keeps the final order fixed by the sequence of the statements below.
            ICommand[] talbeRaReadCommands = { };
            ICommand[] commands1 = { new HartLongCommandTransaction(modem, _apisCommand130, AppSettings.PrimaryMaster), new HartLongCommandTransaction(modem, _apisCommand131, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _apisCommand145, AppSettings.PrimaryMaster) };
            ICommand[] commands2 = { new HartLongCommandTransaction(modem, _apisCommand129, AppSettings.PrimaryMaster) };
            ICommand[] commands3 = { new HartLongCommandTransaction(modem, _apisCommand219, AppSettings.PrimaryMaster) };

            // Any reordering of these appends changes the order in which the transactions are
            // returned.
            if (device.IsAPIS2XX())
                talbeRaReadCommands = talbeRaReadCommands.Concat(commands2).ToArray();
            talbeRaReadCommands = talbeRaReadCommands.Concat(commands1).ToArray();
            if (device.SoftwareRevisionLevel >= 36)
                talbeRaReadCommands = talbeRaReadCommands.Concat(commands3).ToArray();

            return talbeRaReadCommands;
        }

        /// <summary>
        /// Parses all six entries up front, including the ones whose commands will not be queued
        /// for this device. float.Parse throws a FormatException on empty or malformed text, so
        /// every entry needs parseable text, as IsValid checks, before this call. The queued order
        /// mirrors the read list: 141 (APIS2XX only), then 142, 143 and 144, then 218 from revision
        /// 36 on.
        /// </summary>
        public ICommand[] GetWriteCommands(IModem modem, Device device)
        {
            // Both values are parsed with the invariant culture after ToInvariant, matching how
            // the validators read the same text.
            _apisCommand141 = new ApisCommand141(device, float.Parse(_PressA.Text.ToInvariant(), CultureInfo.InvariantCulture), float.Parse(_PressB.Text.ToInvariant(), CultureInfo.InvariantCulture));
            _apisCommand142 = new ApisCommand142(device, _ClampL.IsToggled, _ClampH.IsToggled);
            _apisCommand143 = new ApisCommand143(device, _RevIN.IsToggled, _RevOUT.IsToggled);
            _apisCommand144 = new ApisCommand144(device, float.Parse(_PvLo.Text.ToInvariant(), CultureInfo.InvariantCulture), float.Parse(_PvHi.Text.ToInvariant(), CultureInfo.InvariantCulture));
            _apisCommand218 = new ApisCommand218(device, float.Parse(_LimitSwitchLo.Text.ToInvariant(), CultureInfo.InvariantCulture), float.Parse(_LimitSwitchHi.Text.ToInvariant(), CultureInfo.InvariantCulture));

            ICommand[] talbeRaWriteCommands = { };
            ICommand[] commands1 = { new HartLongCommandTransaction(modem, _apisCommand142, AppSettings.PrimaryMaster), new HartLongCommandTransaction(modem, _apisCommand143, AppSettings.PrimaryMaster),
                new HartLongCommandTransaction(modem, _apisCommand144, AppSettings.PrimaryMaster) };
            ICommand[] commands2 = { new HartLongCommandTransaction(modem, _apisCommand141, AppSettings.PrimaryMaster) };
            ICommand[] commands3 = { new HartLongCommandTransaction(modem, _apisCommand218, AppSettings.PrimaryMaster) };

            if (device.IsAPIS2XX())
                talbeRaWriteCommands = talbeRaWriteCommands.Concat(commands2).ToArray();
            talbeRaWriteCommands = talbeRaWriteCommands.Concat(commands1).ToArray();
            // The write of the limit switch levels uses the same revision threshold of 36 as
            // reading them with command 219.
            if (device.SoftwareRevisionLevel >= 36)
                talbeRaWriteCommands = talbeRaWriteCommands.Concat(commands3).ToArray();
            return talbeRaWriteCommands;
        }

        /// <summary>
        /// Marshals the control updates onto the UI thread with BeginInvokeOnMainThread, so the
        /// method returns before the controls change. Values are shown with one decimal under the
        /// invariant culture: 12.34 becomes "12.3" and 7 becomes "7.0". All five read command
        /// fields are used here whether or not their transactions were queued.
        /// </summary>
        public void ReadEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _ClampL.IsToggled = _apisCommand130.ClampL;
                _ClampH.IsToggled = _apisCommand130.ClampH;
                _RevIN.IsToggled = _apisCommand131.RevIN;
                _RevOUT.IsToggled = _apisCommand131.RevOUT;
                _PressA.Text = _apisCommand129.PressA.ToString("0.0", CultureInfo.InvariantCulture);
                _PressB.Text = _apisCommand129.PressB.ToString("0.0", CultureInfo.InvariantCulture);
                _PvLo.Text = _apisCommand145.PvLo.ToString("0.0", CultureInfo.InvariantCulture);
                _PvHi.Text = _apisCommand145.PvHi.ToString("0.0", CultureInfo.InvariantCulture);
                // Shows or hides the limit switch group of the most recent View according to the
                // flag reported by command 219. The level texts below are filled in either way.
                _groupLimitSwitch.IsVisible = _apisCommand219.LimitSwitchEnabled;
                _LimitSwitchLo.Text = _apisCommand219.LevelLo.ToString("0.0", CultureInfo.InvariantCulture);
                _LimitSwitchHi.Text = _apisCommand219.LevelHi.ToString("0.0", CultureInfo.InvariantCulture);
            });
        }

        /// <summary>
        /// Copies the values held by the write command objects back into the controls on the UI
        /// thread, with the same "0.0" invariant formatting as ReadEnds. Unlike ReadEnds, it leaves
        /// the limit switch group's visibility unchanged.
        /// </summary>
        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _ClampL.IsToggled = _apisCommand142.ClampL;
                _ClampH.IsToggled = _apisCommand142.ClampH;
                _RevIN.IsToggled = _apisCommand143.RevIN;
                _RevOUT.IsToggled = _apisCommand143.RevOUT;
                _PressA.Text = _apisCommand141.PressA.ToString("0.0", CultureInfo.InvariantCulture);
                _PressB.Text = _apisCommand141.PressB.ToString("0.0", CultureInfo.InvariantCulture);
                _PvLo.Text = _apisCommand144.PvLo.ToString("0.0", CultureInfo.InvariantCulture);
                _PvHi.Text = _apisCommand144.PvHi.ToString("0.0", CultureInfo.InvariantCulture);
                _LimitSwitchLo.Text = _apisCommand218.LevelLo.ToString("0.0", CultureInfo.InvariantCulture);
                _LimitSwitchHi.Text = _apisCommand218.LevelHi.ToString("0.0", CultureInfo.InvariantCulture);
            });
        }
    }
}
