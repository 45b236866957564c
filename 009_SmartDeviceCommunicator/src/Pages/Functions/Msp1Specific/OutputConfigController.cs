/*
 * Edits a device's six alarm enable bits and one output mode flag, all packed into a single byte
 * that Command142 reads and Command141 writes. GetReadCommands is an iterator, so _cmd142 is
 * created only when its sequence is enumerated. ReadEnds expects that read to have been built, and
 * unpacks Command142's Alarms byte into the seven switches on the main thread. GetWriteCommands
 * packs the switches with SetFlag and carries Filtration, Aifb0 and Aifb1 over from the last read.
 * WriteEnds then shows the byte held by Command141.
 */
namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    using System.Collections.Generic;
    using Command141 = Hart.MpcSpecific.Commands.Command141;
    using Command142 = Hart.MpcSpecific.Commands.Command142;
    using Command = Hart.CommandTransaction.ICommand;
    using SettingsCell = SmartDeviceCommunicator.Pages.Functions.MpcSpecific.SettingsCell;
    using Device = Hart.Universal.Device;
    using Modem = Hart.CommandTransaction.IModem;

    public class OutputConfigController
    {
        private readonly Xamarin.Forms.Switch _alarmOutOfProcessingSwitch;
        private readonly Xamarin.Forms.Switch _alarmPressPc1Switch;
        private readonly Xamarin.Forms.Switch _alarmPressPc2Switch;
        private readonly Xamarin.Forms.Switch _alarmTempHubSwitch;
        private readonly Xamarin.Forms.Switch _alarmTempPc1Switch;
        private readonly Xamarin.Forms.Switch _alarmTempPc2Switch;
        /// <summary>
        /// Last read and write commands. GetWriteCommands takes the non-alarm values from _cmd142,
        /// and ReadEnds and WriteEnds unpack the Alarms byte of each.
        /// </summary>
        private Command141 _cmd141;
        private Command142 _cmd142;

        /// <summary>
        /// A switch that drives bit 128 (0x80) of the packed byte, shown under the NamurMode label.
        /// </summary>
        private readonly Xamarin.Forms.Switch _outputModePicker;

        public OutputConfigController()
        {
            _outputModePicker = new Xamarin.Forms.Switch
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand
            };

            _alarmTempHubSwitch = new Xamarin.Forms.Switch
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand
            };

            _alarmTempPc1Switch = new Xamarin.Forms.Switch
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand
            };

            _alarmTempPc2Switch = new Xamarin.Forms.Switch
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand
            };

            _alarmPressPc1Switch = new Xamarin.Forms.Switch
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand
            };

            _alarmPressPc2Switch = new Xamarin.Forms.Switch
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand
            };

            _alarmOutOfProcessingSwitch = new Xamarin.Forms.Switch
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand
            };
        }

        /// <summary>
        /// One settings cell for the bit-128 switch; AlarmsView holds the other six switches.
        /// </summary>
        public Xamarin.Forms.View OutputConfigView()
        {
            return SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreateGroup(new SettingsCell(AppResources.NamurMode, AppResources.SwitchBetweenNamurAndNormal, _outputModePicker));
        }

        public Xamarin.Forms.View AlarmsView()
        {
            return SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreateGroup(SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreatePosition("Hub overcross temp.", _alarmTempHubSwitch), SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreatePosition("PC1 overcross temp", _alarmTempPc1Switch), SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreatePosition("PC2 overcross temp", _alarmTempPc2Switch), SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreatePosition("PC1 overcross press", _alarmPressPc1Switch), SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreatePosition("PC2 overcross press", _alarmPressPc2Switch), SmartDeviceCommunicator.Pages.Functions.Identification.FormsHelper.CreatePosition("Dev var overcross scope", _alarmOutOfProcessingSwitch));
        }

        /// <summary>
        /// Only one command is read. The iterator assigns _cmd142 when enumerated, and that result
        /// later feeds both ReadEnds and the write.
        /// </summary>
        public IEnumerable<Command> GetReadCommands(Modem modem, Device device)
        {
            _cmd142 = new Command142(device);
            yield return new Hart.Universal.CommandTransactions.HartLongCommandTransaction(modem, _cmd142, AppSettings.PrimaryMaster);
        }

        /// <summary>
        /// Builds the command eagerly into an array, so _cmd141 is set as soon as this returns,
        /// unlike the lazy read path.
        /// </summary>
        public Command[] GetWriteCommands(Modem modem, Device device)
        {
            // Bit layout: 1 hub temperature, 2 PC1 temperature, 4 PC2 temperature, 8 PC1 pressure,
            // 16 PC2 pressure, 32 device variable out of scope, 128 the mode switch. Bit 64 is
            // always written as 0. For example, hub temperature, PC2 pressure and the mode switch
            // on give 1 + 16 + 128 = 145.
            var alarms = (byte) (SetFlag(_alarmTempHubSwitch.IsToggled, 1) | SetFlag(_alarmTempPc1Switch.IsToggled, 2) | SetFlag(_alarmTempPc2Switch.IsToggled, 4) | SetFlag(_alarmPressPc1Switch.IsToggled, 8) | SetFlag(_alarmPressPc2Switch.IsToggled, 16) | SetFlag(_alarmOutOfProcessingSwitch.IsToggled, 32) | SetFlag(_outputModePicker.IsToggled, 128));

            // Command141 also carries these three values, which this screen does not edit, so they
            // are copied from the last Command142 read. With no read yet, each is sent as 0.
            var filtration = _cmd142?.Filtration ?? 0;
            var aifb0 = _cmd142?.Aifb0 ?? 0;
            var aifb1 = _cmd142?.Aifb1 ?? 0;
            _cmd141 = new Command141(device, alarms, filtration, aifb0, aifb1);

            return new Command[]
            {
                new Hart.Universal.CommandTransactions.HartLongCommandTransaction(modem, _cmd141, AppSettings.PrimaryMaster)
            };
        }

        /// <summary>
        /// Unpacks the read Alarms byte with the same masks GetWriteCommands uses. For example, 145
        /// turns on the hub temperature, PC2 pressure and mode switches and turns the other four
        /// off.
        /// </summary>
        public void ReadEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _alarmTempHubSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, 1);
                _alarmTempPc1Switch.IsToggled = IsFlagSet(_cmd142.Alarms, 2);
                _alarmTempPc2Switch.IsToggled = IsFlagSet(_cmd142.Alarms, 4);
                _alarmPressPc1Switch.IsToggled = IsFlagSet(_cmd142.Alarms, 8);
                _alarmPressPc2Switch.IsToggled = IsFlagSet(_cmd142.Alarms, 16);
                _alarmOutOfProcessingSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, 32);
                _outputModePicker.IsToggled = IsFlagSet(_cmd142.Alarms, 128);
            });
        }

        /// <summary>
        /// Shows the byte just sent in Command141, so the switches reflect what was written.
        /// </summary>
        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _alarmTempHubSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, 1);
                _alarmTempPc1Switch.IsToggled = IsFlagSet(_cmd141.Alarms, 2);
                _alarmTempPc2Switch.IsToggled = IsFlagSet(_cmd141.Alarms, 4);
                _alarmPressPc1Switch.IsToggled = IsFlagSet(_cmd141.Alarms, 8);
                _alarmPressPc2Switch.IsToggled = IsFlagSet(_cmd141.Alarms, 16);
                _alarmOutOfProcessingSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, 32);
                _outputModePicker.IsToggled = IsFlagSet(_cmd141.Alarms, 128);
            });
        }

        /// <summary>
        /// Always true, since the screen has only switches and any combination of them packs into a
        /// valid byte.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// True when any bit of mask is set in value; each mask passed here has exactly one bit.
        /// </summary>
        private bool IsFlagSet(byte value, byte mask)
        {
            return (value & mask) != 0;
        }

        /// <summary>
        /// Returns mask when flag is true and 0 otherwise, so OR-ing the results builds the packed
        /// byte.
        /// </summary>
        private byte SetFlag(bool flag, byte mask)
        {
            return (byte) (flag ? mask : 0x00);
        }
    }
}
