/*
 * Lets the user view and change an MPC3 transmitter's alarm configuration over HART, using
 * switches for NAMUR mode, low alarm current and five error alarms. The caller runs the
 * transactions from GetReadCommands and then calls ReadEnds, which copies the read flags to the
 * switches and keeps the byte values that a write must send back. GetWriteCommands packs every
 * switch into one flags value and sends it with those kept bytes. WriteEnds then shows what the
 * write command holds. Which switches and labels apply depends on the device type and its hardware
 * and software revisions.
 */
using System;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using Hart.MpcSpecific.Mpc3.Commands;
using Xamarin.Forms;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public class AlarmsControllerMpc3 : IAlarmsController
    {
        private readonly Device _device;
        private Command142 _cmd142;
        private Command141 _cmd141;
        private readonly Switch _namurModeSwitch = new Switch
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Switch _alarmCurrentLowSwitch = new Switch
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Switch _adcDynErrorSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        private readonly Switch _adcErrorSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        private readonly Switch _eepromErrorSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        private readonly Switch _oscilatorErrorSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        private readonly Switch _hartErrorSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        /// <summary>
        /// Filtration and the two Aifb bytes are not edited here. They are kept from the last read
        /// or write so that a write sends them back unchanged, and they are 0 until one of those
        /// has completed.
        /// </summary>
        private byte _aifb0;
        private byte _aifb1;
        private byte _filtration;

        public AlarmsControllerMpc3(Device device)
        {
            _device = device;
            // This is evaluated once at construction, so the HART error switch is enabled only for
            // a device that matched Mpc3Rev6Soft11 when the controller was made.
            _hartErrorSwitch.IsEnabled = Mpc3Rev6Soft11;
        }

        private bool Mpc3Rev6Soft11
        {
            get
            {
                bool mpc3 = _device.DeviceType == 125;
                // The revision is taken from the bits above the low three. For example, a
                // HardwareRevisionLevel of 51 shifts to 6, and 56 shifts to 7.
                bool rev6 = (_device.HardwareRevisionLevel >> 3) == 6;
                bool soft11 = _device.SoftwareRevisionLevel >= 11;
                return mpc3 && rev6 && soft11;
            }
        }

        private bool Mpc3Rev7
        {
            get
            {
                bool mpc3 = _device.DeviceType == 125;
                bool rev7 = (_device.HardwareRevisionLevel >> 3) >= 7;
                bool soft16 = _device.SoftwareRevisionLevel >= 16;
                return mpc3 && rev7 && soft16;
            }
        }

        public View AlarmsView()
        {
            // On devices matching Mpc3Rev7, the second and third switches keep their flags but
            // show the Bufc0Error and MemoryError labels in place of the ADC and EEPROM ones.
            return FormsHelper.CreateGroup(
                FormsHelper.CreatePosition(AppResources.AdcDynError, _adcDynErrorSwitch),
                FormsHelper.CreatePosition(Mpc3Rev7 ? AppResources.Bufc0Error : AppResources.AdcError, _adcErrorSwitch),
                FormsHelper.CreatePosition(Mpc3Rev7 ? AppResources.MemoryError : AppResources.EepromError, _eepromErrorSwitch),
                FormsHelper.CreatePosition(AppResources.OscilatorError, _oscilatorErrorSwitch),
                FormsHelper.CreatePosition(AppResources.HARTError, _hartErrorSwitch));
        }

        public View OutputConfigView()
        {
            return FormsHelper.CreateGroup(
                new SettingsCell(AppResources.NamurMode, AppResources.SwitchBetweenNamurAndNormal, _namurModeSwitch),
                new SettingsCell(AppResources.LowAlarmCurrent, AppResources.SwitchBetweenHighAndLowAlarm, _alarmCurrentLowSwitch));
        }

        public ICommand[] GetReadCommands(IModem modem, Device device)
        {
            _cmd142 = new Command142(device);
            // Command142 is kept in a field because ReadEnds reads its results, so ReadEnds only
            // makes sense after this transaction has run.
            return new ICommand[] { new HartLongCommandTransaction(modem, _cmd142, AppSettings.PrimaryMaster) };
        }

        public void ReadEnds()
        {
            // The switches are UI controls, so the update is posted to the main thread. The fields
            // change when the posted action runs, not when ReadEnds returns.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _namurModeSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.NAMUR_MODE);
                _alarmCurrentLowSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ALARM_CURRENT_LOW);
                _adcDynErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_DYN_ERROR);
                _adcErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_ERROR);
                _eepromErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.EEPROM_ERROR);
                _oscilatorErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.OSCILLATOR_ERROR);
                _hartErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.HART_MODEM_ERROR);
                _aifb0 = _cmd142.Aifb0;
                _aifb1 = _cmd142.Aifb1;
                _filtration = _cmd142.Filtration;
            });
        }

        public ICommand[] GetWriteCommands(IModem modem, Device device)
        {
            // The value starts with no flags and gets one bit per toggled switch, so every alarm
            // bit sent reflects a switch. For example, if only NAMUR and the oscillator switch are
            // toggled, the value is AlarmsNamur | AlarmOsc.
            Hart.MpcSpecific.Mpc3.AlarmConfigFlags alarms = 0;
            if (_alarmCurrentLowSwitch.IsToggled)
            {
                alarms |= Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ALARM_CURRENT_LOW;
            }
            else
            {
                alarms &= ~Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ALARM_CURRENT_LOW;
            }
            if (_namurModeSwitch.IsToggled)
            {
                alarms |= Hart.MpcSpecific.Mpc3.AlarmConfigFlags.NAMUR_MODE;
            }
            else
            {
                alarms &= ~Hart.MpcSpecific.Mpc3.AlarmConfigFlags.NAMUR_MODE;
            }
            if (_adcDynErrorSwitch.IsToggled)
            {
                alarms |= Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_DYN_ERROR;
            }
            else
            {
                alarms &= ~Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_DYN_ERROR;
            }
            if (_adcErrorSwitch.IsToggled)
            {
                alarms |= Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_ERROR;
            }
            else
            {
                alarms &= ~Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_ERROR;
            }
            if (_eepromErrorSwitch.IsToggled)
            {
                alarms |= Hart.MpcSpecific.Mpc3.AlarmConfigFlags.EEPROM_ERROR;
            }
            else
            {
                alarms &= ~Hart.MpcSpecific.Mpc3.AlarmConfigFlags.EEPROM_ERROR;
            }
            if (_oscilatorErrorSwitch.IsToggled)
            {
                alarms |= Hart.MpcSpecific.Mpc3.AlarmConfigFlags.OSCILLATOR_ERROR;
            }
            else
            {
                alarms &= ~Hart.MpcSpecific.Mpc3.AlarmConfigFlags.OSCILLATOR_ERROR;
            }
            if (_hartErrorSwitch.IsToggled)
            {
                alarms |= Hart.MpcSpecific.Mpc3.AlarmConfigFlags.HART_MODEM_ERROR;
            }
            else
            {
                alarms &= ~Hart.MpcSpecific.Mpc3.AlarmConfigFlags.HART_MODEM_ERROR;
            }

            // The command is stored so that WriteEnds can read its values back after the
            // transaction.
            _cmd141 = new Command141(device, alarms, _filtration, _aifb0, _aifb1);
            return new ICommand[] { new HartLongCommandTransaction(modem, _cmd141, AppSettings.PrimaryMaster) };
        }

        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _namurModeSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.NAMUR_MODE);
                _alarmCurrentLowSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ALARM_CURRENT_LOW);
                _adcDynErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_DYN_ERROR);
                _adcErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_ERROR);
                _eepromErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.EEPROM_ERROR);
                _oscilatorErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.OSCILLATOR_ERROR);
                _hartErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, Hart.MpcSpecific.Mpc3.AlarmConfigFlags.HART_MODEM_ERROR);
                _aifb0 = _cmd141.Aifb0;
                _aifb1 = _cmd141.Aifb1;
                _filtration = _cmd141.Filtration;
            });
        }

        /// <summary>
        /// Both enum values are converted to int and tested for any shared bit, so a mask of
        /// several bits counts as set if any one of them is. For example, value 6 with mask 2 gives
        /// true.
        /// </summary>
        private bool IsFlagSet(System.Enum value, System.Enum mask)
        {
            int iValue = Convert.ToInt32(value);
            int iMask = Convert.ToInt32(mask);
            return (iValue & iMask) != 0;
        }

        /// <summary>
        /// No switch combination is rejected, so writing is always allowed.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }
    }
}
