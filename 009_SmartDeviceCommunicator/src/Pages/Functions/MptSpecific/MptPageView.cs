/*
 * The MPT Specific Configuration tab: input configuration (input type, sensor type, input range,
 * sensor connection, measure type), the connection chart, the additional parameters with the user
 * table, and the alarm current. Pickers follow their view model by hand rather than by a two-way
 * binding, because a picker whose list is replaced first drops its selection and would write that
 * empty choice back into the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    /// <summary>
    /// The whole UI is built in the constructor and the class keeps no fields. The controls stay in
    /// sync through handlers attached to the view models' PropertyChanged events and through
    /// bindings.
    /// </summary>
    public class MptPageView : ContentView
    {
        public MptPageView(InputTypeViewModel inputTypeViewModel, SensorTypeViewModel sensorTypeViewModel,
            InputRangeViewModel inputRangeViewModel, SensorConnectionViewModel sensorConnectionViewModel,
            ConnectionChartViewModel connectionChartViewModel, AdditionalParametersViewModel additionalParametersViewModel,
            AlarmsViewModel alarmsViewModel, MeasureTypeViewModel measureTypeViewModel)
        {
            // The picker works with strings, but the model holds a MeasureTypeCodes value. Convert
            // gives the string that the picker looks up, and ConvertBack turns the chosen string
            // back into a code. Both use the invariant culture, so the text does not depend on the
            // device language.
            var measureTypesConverter = new MeasureTypesConverter();

            // Each picker gets the names of its list property and its selected property. A
            // PropertyChanged for either name refills and reselects it.
            var inputConfiguration = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.InputType + ":", CreatePicker(inputTypeViewModel, nameof(inputTypeViewModel.InputTypes),
                    () => inputTypeViewModel.InputTypes, nameof(inputTypeViewModel.SelectedInputType),
                    () => inputTypeViewModel.SelectedInputType, s => inputTypeViewModel.SelectedInputType = s)),
                new Tuple<string, View>(AppResources.SensorType + ":", CreatePicker(sensorTypeViewModel, nameof(sensorTypeViewModel.Sensors),
                    () => sensorTypeViewModel.Sensors, nameof(sensorTypeViewModel.SelectedSensorType),
                    () => sensorTypeViewModel.SelectedSensorType, s => sensorTypeViewModel.SelectedSensorType = s)),
                new Tuple<string, View>(AppResources.InputRange + ":", CreatePicker(inputRangeViewModel, nameof(inputRangeViewModel.InputRanges),
                    () => inputRangeViewModel.InputRanges, nameof(inputRangeViewModel.SelectedInputRange),
                    () => inputRangeViewModel.SelectedInputRange, s => inputRangeViewModel.SelectedInputRange = s)),
                new Tuple<string, View>(AppResources.SensorConnection + ":", CreatePicker(sensorConnectionViewModel, nameof(sensorConnectionViewModel.SensorConnections),
                    () => sensorConnectionViewModel.SensorConnections, nameof(sensorConnectionViewModel.SelectedSensorConnection),
                    () => sensorConnectionViewModel.SelectedSensorConnection, s => sensorConnectionViewModel.SelectedSensorConnection = s)),
                new Tuple<string, View>(AppResources.MeasureType + ":", CreatePicker(measureTypeViewModel, nameof(measureTypeViewModel.MeasureTypes),
                    () => measureTypeViewModel.MeasureTypes, nameof(measureTypeViewModel.MeasureType),
                    () => (string)measureTypesConverter.Convert(measureTypeViewModel.MeasureType, typeof(string), null, CultureInfo.InvariantCulture),
                    s => measureTypeViewModel.MeasureType = (Hart.MptSpecific.MeasureTypeCodes)measureTypesConverter.ConvertBack(s, typeof(Hart.MptSpecific.MeasureTypeCodes), null, CultureInfo.InvariantCulture)))
            });

            var chart = new Label { VerticalOptions = LayoutOptions.Center, Margin = new Thickness(10, 5, 10, 5), BindingContext = connectionChartViewModel };
            // This is a one-way binding. The chart text is display only.
            chart.SetBinding(Label.TextProperty, nameof(connectionChartViewModel.ConnectionChart));

            // The CJC and bias units come from view-model bindings, and Bias 1 and Bias 2 share
            // one unit property. The wire compensation unit is fixed text.
            var additionalParameters = FormsHelper.CreateGroup(
                FormsHelper.CreatePosition("CJC:", CreateEntry(additionalParametersViewModel, nameof(additionalParametersViewModel.ExternalCjcValue)), CreateUnit(additionalParametersViewModel, nameof(additionalParametersViewModel.ExternalCjcUnit))),
                FormsHelper.CreatePosition("Bias 1:", CreateEntry(additionalParametersViewModel, nameof(additionalParametersViewModel.BiasChan0)), CreateUnit(additionalParametersViewModel, nameof(additionalParametersViewModel.BiasUnit))),
                FormsHelper.CreatePosition("Bias 2:", CreateEntry(additionalParametersViewModel, nameof(additionalParametersViewModel.BiasChan1)), CreateUnit(additionalParametersViewModel, nameof(additionalParametersViewModel.BiasUnit))),
                FormsHelper.CreatePosition("Wire 1:", CreateEntry(additionalParametersViewModel, nameof(additionalParametersViewModel.WireResComp0)), "Ohm"),
                FormsHelper.CreatePosition("Wire 2:", CreateEntry(additionalParametersViewModel, nameof(additionalParametersViewModel.WireResComp1)), "Ohm"));

            // There is one row per user-table point. Index i is 0-based but the label is 1-based;
            // for example, i = 0 gives the label "1:" with entries for UserTableX[0] and
            // UserTableY[0].
            var userTable = FormsHelper.CreateGrid(Enumerable.Range(0, AdditionalParametersModel.UserTablePoints)
                .Select(i => new Tuple<string, View>((i + 1) + ":", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        CreateTableEntry(additionalParametersViewModel, nameof(additionalParametersViewModel.UserTableX), additionalParametersViewModel.UserTableX, i),
                        CreateTableEntry(additionalParametersViewModel, nameof(additionalParametersViewModel.UserTableY), additionalParametersViewModel.UserTableY, i)
                    }
                })).ToArray());

            var namurSwitch = new Switch { VerticalOptions = LayoutOptions.Center, BindingContext = alarmsViewModel };
            // The switch has no list that could be replaced, so a plain two-way binding is enough
            // here.
            namurSwitch.SetBinding(Switch.IsToggledProperty, nameof(alarmsViewModel.Namur), BindingMode.TwoWay);
            var alarms = FormsHelper.CreateGrid(new[]
            {
                new Tuple<string, View>(AppResources.AlarmCurrent + ":", CreatePicker(alarmsViewModel, nameof(alarmsViewModel.AlarmCurrents),
                    () => alarmsViewModel.AlarmCurrents, nameof(alarmsViewModel.SelectedAlarmCurrent),
                    () => alarmsViewModel.SelectedAlarmCurrent, s => alarmsViewModel.SelectedAlarmCurrent = s)),
                new Tuple<string, View>(AppResources.Namur + ":", namurSwitch),
                new Tuple<string, View>(AppResources.CustomCurrent + ":", new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { CreateEntry(alarmsViewModel, nameof(alarmsViewModel.CustomCurrent)), new Label { Text = "mA", VerticalOptions = LayoutOptions.Center } }
                })
            });

            Content = new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true,
                Root = new TableRoot
                {
                    new TableSection(AppResources.InputConfiguration) { new ViewCell { View = inputConfiguration } },
                    new TableSection(AppResources.ConnectionChart) { new ViewCell { View = chart } },
                    new TableSection(AppResources.AdditionalParameters) { new ViewCell { View = additionalParameters } },
                    new TableSection(AppResources.UserTable) { new ViewCell { View = userTable } },
                    new TableSection(AppResources.AlarmCurrent) { new ViewCell { View = alarms } }
                }
            };
        }

        /// <summary>
        /// Fills the picker from the list and selects the view model's choice, again whenever either
        /// changes; a choice made by the user goes to the view model.
        /// </summary>
        private static Picker CreatePicker(INotifyPropertyChanged viewModel, string itemsName, Func<IEnumerable<string>> items,
            string selectedName, Func<string> getSelected, Action<string> setSelected)
        {
            var picker = new Picker { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            // While update runs, the flag stops SelectedIndexChanged from writing back. Otherwise
            // the selection changes caused by replacing ItemsSource and setting SelectedIndex
            // would be pushed into the model.
            var updating = false;
            Action update = () =>
            {
                updating = true;
                // A null list is treated as empty, which leaves the picker with no items and no
                // selection.
                var list = items()?.ToList() ?? new List<string>();
                // The items are replaced only when their content differs. A change of the selected
                // property alone therefore keeps the current list and only moves the index.
                if (!picker.Items.SequenceEqual(list))
                {
                    picker.ItemsSource = list;
                }
                // IndexOf gives -1 when the model's value is not in the list, which clears the
                // selection. For example, with ["A","B"], "B" gives index 1, while "C" or null
                // gives -1.
                picker.SelectedIndex = picker.Items.IndexOf(getSelected());
                updating = false;
            };
            picker.SelectedIndexChanged += (sender, args) =>
            {
                // Only a real user choice is written: not during update, only when an item is
                // selected, and only when it differs from the model. Picking the current value
                // again sets nothing.
                if (!updating && picker.SelectedIndex >= 0 && picker.Items[picker.SelectedIndex] != getSelected())
                {
                    setSelected(picker.Items[picker.SelectedIndex]);
                }
            };
            // The handler captures the picker, so the view model keeps the picker alive for as
            // long as the view model lives.
            viewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == itemsName || args.PropertyName == selectedName)
                {
                    update();
                }
            };
            // The first fill runs before the picker is returned, so it shows the model's state
            // from the start.
            update();
            return picker;
        }

        private static Entry CreateEntry(object viewModel, string path)
        {
            var entry = new NumericTextBox { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric, BindingContext = viewModel };
            // This two-way binding sends the typed text to the view-model property and shows the
            // property's value when it is raised.
            entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
            return entry;
        }

        private static Label CreateUnit(object viewModel, string path)
        {
            var label = new Label { VerticalOptions = LayoutOptions.Center, BindingContext = viewModel };
            // This is one-way: the unit follows the view model but cannot be edited.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// The entry is tied to one slot of the list instance passed in. It writes straight into
        /// that list without any property setter.
        /// </summary>
        private static Entry CreateTableEntry(INotifyPropertyChanged viewModel, string listName, List<string> list, int index)
        {
            var entry = new NumericTextBox { Text = list[index], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric };
            // Every keystroke stores the new text in list[index]; no PropertyChanged is raised for
            // it.
            entry.TextChanged += (sender, args) => list[index] = args.NewTextValue;
            viewModel.PropertyChanged += (sender, args) =>
            {
                // The view model raises the list's property name to have every entry reread its
                // slot.
                if (args.PropertyName == listName)
                {
                    // Setting Text raises TextChanged, which writes the same value back into
                    // list[index], so the list is left unchanged.
                    entry.Text = list[index];
                }
            };
            return entry;
        }
    }
}
