/*
 * Lets the user choose which measured quantity the device reports as its primary, secondary,
 * tertiary and quaternary variable. It reads the current mapping with Command50 and writes a new
 * one with Command51, each sent as a long-frame transaction from the primary master. The command
 * objects are kept in fields so that ReadEnds and WriteEnds can copy their values back into the
 * four pickers. Each Get method must be enumerated before its matching Ends method runs, or the
 * command field is still null or out of date.
 */
using System;
using System.Collections.Generic;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Commands;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    public class DynamicVariablesAssignmentsController
    {
        /// <summary>
        /// One picker per output variable; each holds the same eight items, so each index from 0 to
        /// 7 is a device variable code.
        /// </summary>
        private readonly Picker _pvPicker;
        private readonly Picker _svPicker;
        private readonly Picker _tvPicker;
        private readonly Picker _qvPicker;

        /// <summary>
        /// Set only while GetReadCommands is enumerated, and read later by ReadEnds.
        /// </summary>
        private Command50 _command50;
        /// <summary>
        /// Set only while GetWriteCommands is enumerated, and read later by WriteEnds.
        /// </summary>
        private Command51 _command51;

		/// <summary>
		/// Lays out the four pickers as labelled rows, in PV, SV, TV, QV order.
		/// </summary>
		public View View()
		{
			return Pages.Functions.Identification.FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>("PV is", _pvPicker),
                new Tuple<string, View>("SV is", _svPicker),
                new Tuple<string, View>("TV is", _tvPicker),
                new Tuple<string, View>("QV is", _qvPicker)
            }, false);
		}
        /// <summary>
        /// Every picker needs a choice; any combination, including the same quantity on several
        /// outputs, is sent.
        /// </summary>
        public bool IsValid()
        {
            return _pvPicker.SelectedIndex >= 0 && _svPicker.SelectedIndex >= 0 && _tvPicker.SelectedIndex >= 0 && _qvPicker.SelectedIndex >= 0;
        }
        /// <summary>
        /// This is an iterator, so the command is built and stored only when the caller starts
        /// enumerating; calling the method alone does not assign the field.
        /// </summary>
        public IEnumerable<ICommand> GetReadCommands(IModem modem, Hart.Universal.Device device)
        {
            _command50 = new Command50(device);
            yield return new HartLongCommandTransaction(modem, _command50, AppSettings.PrimaryMaster);
        }
        public IEnumerable<ICommand> GetWriteCommands(IModem modem, Hart.Universal.Device device)
        {
            // The picker index is cast straight to the device variable code, so item order in each
            // picker must match the code values; reordering the Items list in the constructor
            // would write the wrong quantity. IsValid rules out an unselected picker (-1).
            var pv = (Hart.Msp1Specific.DeviceVariableCodes) (byte) _pvPicker.SelectedIndex;
            // For example, picking the third item (index 2) in the SV picker sends code 2 as the
            // secondary variable.
            var sv = (Hart.Msp1Specific.DeviceVariableCodes) (byte) _svPicker.SelectedIndex;
            var tv = (Hart.Msp1Specific.DeviceVariableCodes) (byte) _tvPicker.SelectedIndex;
            var qv = (Hart.Msp1Specific.DeviceVariableCodes) (byte) _qvPicker.SelectedIndex;
            // The same quantity may be assigned to more than one output, since IsValid only checks
            // that each picker has a selection.
            _command51 = new Command51(device, pv, sv, tv, qv);
            yield return new HartLongCommandTransaction(modem, _command51, AppSettings.PrimaryMaster);
        }
        /// <summary>
        /// Runs the picker updates on the UI thread, because it may be called from the thread that
        /// ran the transaction. Each returned code becomes a picker index directly, which relies on
        /// the same order rule as writing.
        /// </summary>
        public void ReadEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _pvPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command50.PrimaryVariable;
                _svPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command50.SecondaryVariable;
                _tvPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command50.TertiaryVariable;
                _qvPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command50.QuaternaryVariable;
            });
        }
        /// <summary>
        /// Sets the pickers again from the values held by the write command, on the UI thread,
        /// after the write transaction has finished.
        /// </summary>
        public void WriteEnds()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _pvPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command51.PrimaryVariable;
                _svPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command51.SecondaryVariable;
                _tvPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command51.TertiaryVariable;
                _qvPicker.SelectedIndex = (int) (Hart.Msp1Specific.DeviceVariableCodes) _command51.QuaternaryVariable;
            });
        }

        public DynamicVariablesAssignmentsController()
        {
            // The item lists must stay the same across all four pickers and must match the code
            // order, because indices are cast to and from codes in both directions.
            _pvPicker = new Picker
            {
                Items = { AppResources.DiffPressure, AppResources.Pt1Pressure, AppResources.Pt2Pressure,
                    AppResources.Pt1SensorTemp, AppResources.Pt2SensorTemp, AppResources.Pt1CpuTemp, AppResources.Pt2CpuTemp,
                    AppResources.HubTemperature },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _svPicker = new Picker
            {
                Items = { AppResources.DiffPressure, AppResources.Pt1Pressure, AppResources.Pt2Pressure,
                    AppResources.Pt1SensorTemp, AppResources.Pt2SensorTemp, AppResources.Pt1CpuTemp, AppResources.Pt2CpuTemp,
                    AppResources.HubTemperature },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _tvPicker = new Picker
            {
                Items = { AppResources.DiffPressure, AppResources.Pt1Pressure, AppResources.Pt2Pressure,
                    AppResources.Pt1SensorTemp, AppResources.Pt2SensorTemp, AppResources.Pt1CpuTemp, AppResources.Pt2CpuTemp,
                    AppResources.HubTemperature },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _qvPicker = new Picker
            {
                Items = { AppResources.DiffPressure, AppResources.Pt1Pressure, AppResources.Pt2Pressure,
                    AppResources.Pt1SensorTemp, AppResources.Pt2SensorTemp, AppResources.Pt1CpuTemp, AppResources.Pt2CpuTemp,
                    AppResources.HubTemperature },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }
    }
}
