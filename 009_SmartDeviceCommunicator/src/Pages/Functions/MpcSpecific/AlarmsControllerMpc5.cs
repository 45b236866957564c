/*
 * Shows a device's alarm and output settings as switches, reads them from the device with
 * Command142 and writes them back with Command141. GetReadCommands builds the read transaction,
 * and ReadEnds copies its alarm bits into the switches. ReadEnds also keeps the filtration and two
 * AIFB values from the read. GetWriteCommands packs the switch states into one flag value and
 * sends it together with those kept values. WriteEnds then refreshes the switches from the command
 * that was sent. ReadEnds must follow GetReadCommands, and WriteEnds must follow GetWriteCommands,
 * because each reads the command object that the earlier call stored.
 */
using Hart.Universal.Extensions;
using Hart.CommandTransaction;
using Hart.MpcSpecific;
using Hart.MpcSpecific.Mpc5;
using Hart.MpcSpecific.Mpc5.Commands;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using System;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
	public class AlarmsControllerMpc5 : IAlarmsController
	{
		/// <summary>
		/// Kept from construction and used to pick revision-specific labels and enablement.
		/// </summary>
		private readonly Device _device;
		/// <summary>
		/// Set by each GetReadCommands call and read later by ReadEnds.
		/// </summary>
		private Command142 _cmd142;
		/// <summary>
		/// Set by each GetWriteCommands call and read later by WriteEnds.
		/// </summary>
		private Command141 _cmd141;

		private readonly Switch _namurModeSwitch;
		private readonly Switch _alarmCurrentLowSwitch;
		private readonly Switch _hartErrorSwitch;
		private readonly Switch _adcErrorSwitch;
		private readonly Switch _eepromErrorSwitch;
		private readonly Switch _oscilatorErrorSwitch;
		private readonly Switch _ds33ErrorSwitch;
		private readonly Switch _outOfRangeErrorSwitch;

		/// <summary>
		/// No switch edits these three values; they are carried from the last read or write into
		/// the next Command141 so a write resends them as they were.
		/// </summary>
		private AIFBModeFlags _aifb0;
		private byte _aifb1;
		private byte _filtration;

		public AlarmsControllerMpc5(Device device)
		{
			_namurModeSwitch = new Switch();
			_alarmCurrentLowSwitch = new Switch() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
			_hartErrorSwitch = new Switch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
			_adcErrorSwitch = new Switch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
			_eepromErrorSwitch = new Switch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
			_oscilatorErrorSwitch = new Switch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
			_ds33ErrorSwitch = new Switch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
			_outOfRangeErrorSwitch = new Switch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand };

			_device = device;
			// On revisions other than Rev3 this switch cannot be changed by the user, but ReadEnds
			// still sets it and GetWriteCommands still writes its state.
			_outOfRangeErrorSwitch.IsEnabled = _device.IsMpc5Rev3();
		}

		public View AlarmsView()
		{
			return FormsHelper.CreateGroup(new View[]
				{
					FormsHelper.CreatePosition(!_device.IsMpc5Rev3() ? AppResources.HartModemError : AppResources.AnalogOutputError, _hartErrorSwitch),
					FormsHelper.CreatePosition(AppResources.AdcError, _adcErrorSwitch),
					FormsHelper.CreatePosition(AppResources.EepromError, _eepromErrorSwitch),
					FormsHelper.CreatePosition(AppResources.OscilatorError, _oscilatorErrorSwitch),
					FormsHelper.CreatePosition(AppResources.Ds33Error, _ds33ErrorSwitch),
					FormsHelper.CreatePosition(AppResources.OutOfRangeError, _outOfRangeErrorSwitch),
				});
		}

		public View OutputConfigView()
		{
			return FormsHelper.CreateGroup(new View[]
				{
					new SettingsCell(AppResources.NamurMode, AppResources.SwitchBetweenNamurAndNormal, _namurModeSwitch),
					new SettingsCell(AppResources.LowAlarmCurrent, AppResources.SwitchBetweenHighAndLowAlarm, _alarmCurrentLowSwitch),
				});
		}

		public ICommand[] GetReadCommands(IModem modem, Device device)
		{
			_cmd142 = new Command142(device);
			return new ICommand[]
				{
					new HartLongCommandTransaction(modem, _cmd142, AppSettings.PrimaryMaster),
				};
		}

		public void ReadEnds()
		{
			// Switch is a UI control, so the update is queued to the main thread; _cmd142 is read
			// when the delegate runs, not when ReadEnds is called.
			Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
			{
				_namurModeSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.NAMUR_MODE);
				_alarmCurrentLowSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.ALARM_CURRENT_LOW);
				_hartErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.HART_MODEM_ERROR);
				_adcErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.ADC7794_ERROR);
				_eepromErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.EEPROM_ERROR);
				_oscilatorErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.OSCILLATOR_ERROR);
				_ds33ErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.DS33_ERROR);
				_outOfRangeErrorSwitch.IsToggled = IsFlagSet(_cmd142.Alarms, AlarmConfigFlags.OUT_OF_RANGE_ERROR);

				// Stored so that GetWriteCommands can send these values back unchanged.
				_aifb0 = _cmd142.Aifb0;
				_aifb1 = _cmd142.Aifb1;
				_filtration = _cmd142.Filtration;
			});
		}

		public ICommand[] GetWriteCommands(IModem modem, Device device)
		{
			// Starts from zero, so any alarm bit that has no switch here is written as cleared.
			// For example, with only NAMUR and ADC toggled the result is NAMUR_MODE |
			// ADC7794_ERROR.
			AlarmConfigFlags flags = 0;
			if (_alarmCurrentLowSwitch.IsToggled)
				flags |= AlarmConfigFlags.ALARM_CURRENT_LOW;
			else
				flags &= ~AlarmConfigFlags.ALARM_CURRENT_LOW;

			if (_namurModeSwitch.IsToggled)
				flags |= AlarmConfigFlags.NAMUR_MODE;
			else
				flags &= ~AlarmConfigFlags.NAMUR_MODE;

			// Both revisions set the same bit; only the label in AlarmsView differs.
			if (_hartErrorSwitch.IsToggled)
			{
				if (!_device.IsMpc5Rev3())
					flags |= AlarmConfigFlags.HART_MODEM_ERROR;
				else
					flags |= AlarmConfigFlags.HART_MODEM_ERROR;
			}
			else
				flags &= ~AlarmConfigFlags.HART_MODEM_ERROR;

			if (_adcErrorSwitch.IsToggled)
				flags |= AlarmConfigFlags.ADC7794_ERROR;
			else
				flags &= ~AlarmConfigFlags.ADC7794_ERROR;

			if (_eepromErrorSwitch.IsToggled)
				flags |= AlarmConfigFlags.EEPROM_ERROR;
			else
				flags &= ~AlarmConfigFlags.EEPROM_ERROR;

			if (_oscilatorErrorSwitch.IsToggled)
				flags |= AlarmConfigFlags.OSCILLATOR_ERROR;
			else
				flags &= ~AlarmConfigFlags.OSCILLATOR_ERROR;

			if (_ds33ErrorSwitch.IsToggled)
				flags |= AlarmConfigFlags.DS33_ERROR;
			else
				flags &= ~AlarmConfigFlags.DS33_ERROR;

			if (_outOfRangeErrorSwitch.IsToggled)
				flags |= AlarmConfigFlags.OUT_OF_RANGE_ERROR;
			else
				flags &= ~AlarmConfigFlags.OUT_OF_RANGE_ERROR;

			// If no read or write has completed yet, filtration and both AIFB values are still
			// their default of zero.
			_cmd141 = new Command141(device, flags, _filtration, _aifb0, _aifb1);

			return new ICommand[]
			{
				new HartLongCommandTransaction(modem, _cmd141, AppSettings.PrimaryMaster)
			};
		}

		public void WriteEnds()
		{
			// Updates the switches from the values held by the command just sent, again on the
			// main thread.
			Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
			{
				_namurModeSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.NAMUR_MODE);
				_alarmCurrentLowSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.ALARM_CURRENT_LOW);
				_hartErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.HART_MODEM_ERROR);
				_adcErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.ADC7794_ERROR);
				_eepromErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.EEPROM_ERROR);
				_oscilatorErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.OSCILLATOR_ERROR);
				_ds33ErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.DS33_ERROR);
				_outOfRangeErrorSwitch.IsToggled = IsFlagSet(_cmd141.Alarms, AlarmConfigFlags.OUT_OF_RANGE_ERROR);

				_aifb0 = _cmd141.Aifb0;
				_aifb1 = _cmd141.Aifb1;
				_filtration = _cmd141.Filtration;
			});
		}

		private bool IsFlagSet(System.Enum value, System.Enum mask)
		{
			// The enums are converted to their numeric values so masks of any flag enum can be
			// tested. For example, value 5 and mask 4 give 5 & 4 = 4, which is not zero, so the
			// method returns true. A mask with several bits is true if any one of them is set.
			var val = Convert.ToInt32(value); var msk = Convert.ToInt32(mask);
			return (val & msk) != 0;
		}

		public bool IsValid()
		{
			// No condition is checked, so a write is never blocked here.
			return true;
		}
	}
}
