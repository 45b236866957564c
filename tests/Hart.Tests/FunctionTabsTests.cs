using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autofac;
using Hart.CommandTransaction;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Mocks;
using Hart.Universal.Extensions;
using Hart.Universal.Tables;
using SmartDeviceCommunicator;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Modules;
using SmartDeviceCommunicator.Pages.CommandsRunning;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Pages.Functions.MpcSpecific;
using SmartDeviceCommunicator.Pages.Functions.MptSpecific;
using SmartDeviceCommunicator.Pages.Functions.Msp1Specific;
using SmartDeviceCommunicator.Pages.Functions.Variables;
using SmartDeviceCommunicator.Pages.Functions.WriteProtect;
using SmartDeviceCommunicator.Runner;
using StandIn.HartLoop;
using StandIn.Screen;
using Xamarin.Forms;
using Xunit;
using static Hart.Tests.AppStart;

using Device = Hart.Universal.Device;

namespace Hart.Tests
{
    /// <summary>
    /// The function tabs of a transmitter (009 Pages/Functions): each tab's model over the stand-in
    /// loop's transmitters (the project's mocks), written and then read back by a fresh model, and
    /// the mended slips.
    /// </summary>
    [Collection("ConsoleScreen")]
    public class FunctionTabsTests
    {
        /// <summary>
        /// Built anew in each test's constructor from the devices of StandInLoop.Create.
        /// </summary>
        private readonly IModem _modem;
        private readonly ConsoleScreen _screen;

        public FunctionTabsTests()
        {
            // Starting the app past the licence gives the console screen and Application.Current.
            // The write-protect prompt and the functions page's navigation both depend on them.
            _screen = StartAccepted();
            _modem = new Modem(StandInLoop.Create().Devices.ToArray());
        }

        /// <summary>
        /// The app's own Device for the transmitter at a poll address, as the device scan builds it.
        /// </summary>
        private Device Scan(byte pollAddress)
        {
            // Command0 in a short frame fills this Device from the reply at the poll address.
            // Later tests rely on fields it sets, such as Preambles.
            var device = new Device(pollAddress);
            var transaction = new HartShortCommandTransaction(_modem, new Command0(device));
            transaction.Execute();
            Assert.False(transaction.Status.IsError);
            return device;
        }

        private static void Run(IEnumerable<ICommand> commands)
        {
            foreach (var command in commands)
            {
                command.Execute();
                // The failure message names the command and its status, so a failed write or read
                // can be located.
                Assert.False(command.Status.IsError, command.Description + ": " + command.Status);
            }
        }

        private static void Ui(Action action)
        {
            // WaitIdle after Invoke lets any work queued by the action finish as well before the
            // test reads results.
            UiThread.Current.Invoke(action);
            UiThread.Current.WaitIdle();
        }

        private IdentificationModel ReadIdentification(Device device)
        {
            var model = new IdentificationModel(_modem, device);
            // The read commands must run before ReadCommandsDone, which loads their results into
            // the model's text properties.
            Run(model.GetReadCommands());
            model.ReadCommandsDone();
            return model;
        }

        [Fact]
        public void IdentificationWrittenIsReadBackAndShownByTheView()
        {
            var device = Scan(1);
            var model = ReadIdentification(device);
            // A revision 5 device reports no response preambles in command 0: command 0's count is shown.
            Assert.Equal(device.Preambles.ToString(), model.NumberOfPreambles);
            model.Tag = "PT-7";
            model.Descriptor = "NEW DESCRIPTOR";
            model.Message = "CHECKED";
            // Address 7 lies inside the range that the next test probes, where 16 is rejected.
            model.Address = "7";
            Assert.True(model.IsValid());
            Run(model.GetWriteCommands());
            model.WriteCommandsDone();

            var read = ReadIdentification(device);
            IdentificationView view = null;
            // The view is built on the UI thread. Its bindings must show what the fresh model
            // read.
            UiThread.Current.Invoke(() => view = new IdentificationView(new IdentificationViewModel(read)));

            Assert.Equal(("PT-7", "NEW DESCRIPTOR", "CHECKED", "7", model.NumberOfPreambles), (read.Tag, read.Descriptor, read.Message, read.Address, read.NumberOfPreambles));
            // Collects each cell's single Entry text in table order. The expected array fixes that
            // order, so moving a row changes the assert.
            var entries = Field<TableSection>(view, "BasicSettingsTableSection")
                .Select(c => ((StackLayout)((ViewCell)c).View).Children.OfType<Entry>().Single().Text).ToArray();
            Assert.Equal(new[] { "7", read.FinalAssemblyNumber, read.SensorSerialNumber, read.NumberOfPreambles, "PT-7", "NEW DESCRIPTOR", "CHECKED" }, entries);
        }

        [Fact]
        public void IdentificationWithAddressOrPreamblesOutOfRangeIsInvalid()
        {
            var model = ReadIdentification(Scan(1));

            // Each step puts the previous field back to a valid value before breaking the next
            // one, so each assert checks one rule: address 16, 25 preambles, and a final assembly
            // number of 16777216, which is 2^24.
            model.Address = "16";
            Assert.False(model.AddressValid);
            Assert.False(model.IsValid());
            model.Address = "1";
            model.NumberOfPreambles = "25";
            Assert.False(model.IsValid());
            model.NumberOfPreambles = "5";
            model.FinalAssemblyNumber = "16777216";
            Assert.False(model.IsValid());
        }

        [Fact]
        public void PreamblesWrittenWithCommand59AreShownAfterARead()
        {
            var device = Scan(1);
            var model = ReadIdentification(device);
            model.NumberOfPreambles = "7";
            // WriteCommandsDone is not called here. The fresh read alone must show the new
            // preamble count.
            Run(model.GetWriteCommands());

            Assert.Equal("7", ReadIdentification(device).NumberOfPreambles);
        }

        [Fact]
        public void VariablesUnitChangeConvertsTheRangeAndIsWritten()
        {
            var device = Scan(1);
            // The null arguments are dependencies this test does not exercise.
            var page = new VariablesPage(_modem, device, null, null, null);
            Run(page.GetReadCommands());
            page.ReadCommandsDone();
            var upper = Field<Entry>(page, "_upperRangeValueEntry");
            Assert.Equal("100.000", upper.Text);

            var units = Field<Picker>(page, "_unitsPicker");
            units.SelectedIndex = units.Items.IndexOf(UnitCodes.bar.GetDescription());
            // Picking bar converts the shown upper range at once, before any write: 100.000
            // becomes 1.000, a factor of 100.
            Assert.Equal("1.000", upper.Text);
            Assert.True(page.IsValid());
            Run(page.GetWriteCommands());
            page.WriteCommandsDone();

            var read = new VariablesPage(_modem, device, null, null, null);
            Run(read.GetReadCommands());
            read.ReadCommandsDone();
            // A fresh page reads both the unit and the converted value back, so the write stored
            // both.
            Assert.Equal(UnitCodes.bar.GetDescription(), Field<Label>(read, "_urvUnit").Text);
            Assert.Equal("1.000", Field<Entry>(read, "_upperRangeValueEntry").Text);

            // The minimum span is a difference, so Fahrenheit gives 1.8 times the Celsius span.
            var temperature = new VariablesPage(_modem, Scan(3), null, null, null);
            Run(temperature.GetReadCommands());
            temperature.ReadCommandsDone();
            var span = Field<Label>(temperature, "_minimumSpanValue");
            var celsiusSpan = float.Parse(span.Text, CultureInfo.InvariantCulture);
            units = Field<Picker>(temperature, "_unitsPicker");
            units.SelectedIndex = units.Items.IndexOf(UnitCodes.Fahrenheit.GetDescription());
            // Compared to two decimal places. For example, a span read as 10.000 must show as
            // 18.000 once Fahrenheit is picked.
            Assert.Equal(celsiusSpan * 1.8f, float.Parse(span.Text, CultureInfo.InvariantCulture), 2);
        }

        [Fact]
        public void MpcLcdAlarmsAndTransferFunctionWrittenAreReadBack()
        {
            var device = Scan(1);
            // The factory supplies the alarms controller the page builds for the device, here the
            // MPC5 kind.
            var page = new MpcConfigurationFunctionPage(_modem, device, d => new AlarmsControllerMpc5(d));
            Run(page.GetReadCommands());
            // ReadCommandsDone fills controls, so it runs through Ui on the UI thread.
            Ui(page.ReadCommandsDone);

            var tf = Field<TransferFunctionController>(page, "_transferFunctionController");
            var alarms = Field<IAlarmsController>(page, "_alarmsController");
            var lcd = Field<LcdFunctionController>(page, "_lcdFunctionController");
            Ui(() =>
            {
                // Index 1 of the characteristic picker is the item read back below as SquareRoot.
                Field<Picker>(tf, "_characteristicPicker").SelectedIndex = 1;
                Field<Entry>(tf, "_startPointRad").Text = "12.5";
                Field<Switch>(alarms, "_adcErrorSwitch").IsToggled = true;
                Field<Switch>(alarms, "_namurModeSwitch").IsToggled = true;
                Field<Switch>(lcd, "_localSettingsChangeSwitch").IsToggled = true;
                Field<Switch>(lcd, "_showUnitsSwitch").IsToggled = true;
                // Index 4 of the comma-position picker is the item read back below as "XXXX.X".
                Field<Picker>(lcd, "_commaPositionPicker").SelectedIndex = 4;
                Field<Picker>(lcd, "_display2VariablePicker").SelectedIndex = 1;
                Field<Entry>(lcd, "_upperRangeUserEntry").Text = "250";
                Field<Entry>(lcd, "_lowerRangeUserEntry").Text = "-5";
                Field<Entry>(lcd, "_userUnitsEntry").Text = "m3/h";
            });
            Assert.True(page.IsValid());
            Run(page.GetWriteCommands());

            var read = new MpcConfigurationFunctionPage(_modem, device, d => new AlarmsControllerMpc5(d));
            Run(read.GetReadCommands());
            Ui(read.ReadCommandsDone);
            tf = Field<TransferFunctionController>(read, "_transferFunctionController");
            alarms = Field<IAlarmsController>(read, "_alarmsController");
            lcd = Field<LcdFunctionController>(read, "_lcdFunctionController");
            // The transfer function start point comes back with three decimals: "12.5" reads as
            // "12.500".
            Assert.Equal(TransferFunctionCodes.SquareRoot.GetDescription(), Field<Picker>(tf, "_characteristicPicker").SelectedItem);
            Assert.Equal("12.500", Field<Entry>(tf, "_startPointRad").Text);
            Assert.True(Field<Switch>(alarms, "_adcErrorSwitch").IsToggled);
            Assert.True(Field<Switch>(alarms, "_namurModeSwitch").IsToggled);
            // The EEPROM switch, left untouched, must still be off, so the write set no alarms
            // beyond the two toggled.
            Assert.False(Field<Switch>(alarms, "_eepromErrorSwitch").IsToggled);
            Assert.True(Field<Switch>(lcd, "_localSettingsChangeSwitch").IsToggled);
            // The LCD-enabled switch was not touched here, yet it must read back as on.
            Assert.True(Field<Switch>(lcd, "_lcdEnabledSwitch").IsToggled);
            Assert.True(Field<Switch>(lcd, "_showUnitsSwitch").IsToggled);
            Assert.Equal("XXXX.X", Field<Picker>(lcd, "_commaPositionPicker").SelectedItem);
            Assert.Equal(1, Field<Picker>(lcd, "_display2VariablePicker").SelectedIndex);
            // The user range entries come back with three decimals ("250" as "250.000"), while the
            // free-text units come back unchanged.
            Assert.Equal(("250.000", "-5.000", "m3/h"), (Field<Entry>(lcd, "_upperRangeUserEntry").Text, Field<Entry>(lcd, "_lowerRangeUserEntry").Text, Field<Entry>(lcd, "_userUnitsEntry").Text));
        }

        [Fact]
        public void Mpc3AlarmsReadLoadEveryErrorSwitchSoAWriteKeepsThem()
        {
            var stub = new DeviceStub { ManufacturerId = 188, DeviceType = 125, DeviceId = 125125, PollAddress = 9 };
            var modem = new Modem(new DeviceStubComposite(stub, new Hart.MpcSpecific.Mocks.DeviceStub(stub.Device)));
            var alarms = Hart.MpcSpecific.Mpc3.AlarmConfigFlags.EEPROM_ERROR | Hart.MpcSpecific.Mpc3.AlarmConfigFlags.ADC7794_DYN_ERROR;
            // Command141 writes the alarm flags straight to the device, so it holds EEPROM_ERROR
            // and ADC7794_DYN_ERROR before the controller reads.
            Run(new[] { new HartLongCommandTransaction(modem, new Hart.MpcSpecific.Mpc3.Commands.Command141(stub.Device, alarms, 0, 0, 0)) });

            var controller = new AlarmsControllerMpc3(stub.Device);
            Run(controller.GetReadCommands(modem, stub.Device));
            Ui(controller.ReadEnds);
            // The read must load the EEPROM flag into its switch.
            Assert.True(Field<Switch>(controller, "_eepromErrorSwitch").IsToggled);

            Run(controller.GetWriteCommands(modem, stub.Device));
            // Writing back without touching any switch must send exactly the flags that were read,
            // ADC7794_DYN_ERROR included, so a read-then-write loses no flag.
            Assert.Equal(alarms, Field<Hart.MpcSpecific.Mpc3.Commands.Command141>(controller, "_cmd141").Alarms);
        }

        private IPlugin MptPlugin(Device device)
        {
            // A small Autofac container holding the test's modem and the MptModule. The plugin is
            // resolved from it with this Device as a typed parameter.
            var builder = new ContainerBuilder();
            builder.RegisterInstance(_modem).As<IModem>();
            builder.RegisterModule<MptModule>();
            using (var container = builder.Build())
                return container.Resolve<IPlugin>(new TypedParameter(typeof(Device), device));
        }

        private IPlugin ReadMpt(Device device)
        {
            IPlugin plugin = null;
            // The plugin is resolved on the UI thread because it includes its view. The read
            // commands then run on the test thread.
            UiThread.Current.Invoke(() => plugin = MptPlugin(device));
            Run(plugin.Model.GetReadCommands());
            Ui(plugin.Model.ReadCommandsDone);
            return plugin;
        }

        private static T ViewModel<T>(IPlugin plugin) where T : class
        {
            // Walks every element under the table's view cells and returns the first binding
            // context of type T, or null when none matches.
            var view = (MptPageView)plugin.Gui;
            var pickers = ((TableView)view.Content).Root.SelectMany(s => s).OfType<ViewCell>()
                .SelectMany(c => Descendants(c.View)).Select(v => v.BindingContext).OfType<T>();
            return pickers.FirstOrDefault();
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            // Depth first: each element comes before its logical children, in the order they are
            // held.
            return new[] { element }.Concat(element.LogicalChildren.SelectMany(Descendants));
        }

        private static Picker PickerAfter(IPlugin plugin, string label)
        {
            var view = (MptPageView)plugin.Gui;
            var all = ((TableView)view.Content).Root.SelectMany(s => s).OfType<ViewCell>().SelectMany(c => Descendants(c.View)).ToList();
            // Finds the label by its text, then returns the first Picker at or after it in the
            // order Descendants walks the cells.
            var index = all.FindIndex(e => e is Label l && l.Text == label);
            return all.Skip(index).OfType<Picker>().First();
        }

        [Fact]
        public void MptInputConfigurationWrittenIsReadBack()
        {
            var device = Scan(3);
            var plugin = ReadMpt(device);
            var model = (MptModel)plugin.Model;
            Ui(() =>
            {
                Pick(PickerAfter(plugin, AppResources.InputType + ":"), AppResources.Voltage);
                Pick(PickerAfter(plugin, AppResources.SensorType + ":"), Hart.MptSpecific.SensorTypes.TC_K.GetDescription());
                // "1 V" is the range item's text; it reads back as InputRanges._1_V.
                Pick(PickerAfter(plugin, AppResources.InputRange + ":"), "1 V");
                Pick(PickerAfter(plugin, AppResources.SensorConnection + ":"), AppResources.TCX2_INTERNAL_CJC);
                Pick(PickerAfter(plugin, AppResources.MeasureType + ":"), "Average");
            });
            Assert.True(model.IsValid());
            Run(model.GetWriteCommands());

            var read = (MptModel)ReadMpt(device).Model;
            Assert.Equal((AppResources.Voltage, Hart.MptSpecific.SensorTypes.TC_K, AppResources.TCX2_INTERNAL_CJC, Hart.MptSpecific.InputRanges._1_V, Hart.MptSpecific.MeasureTypeCodes.Average),
                (read.SelectedInputType, read.SensorType, read.SensorConnection, read.InputRange, read.MeasureType));
        }

        private static void Pick(Picker picker, string item)
        {
            // IndexOf gives -1 for an item not in the list. The assert then stops the test rather
            // than letting it go on with nothing selected.
            picker.SelectedIndex = picker.Items.IndexOf(item);
            Assert.NotEqual(-1, picker.SelectedIndex);
        }

        [Fact]
        public void MptAdditionalParametersAlarmsAndUserTableWrittenAreReadBack()
        {
            var device = Scan(3);
            var plugin = ReadMpt(device);
            var additional = ViewModel<AdditionalParametersViewModel>(plugin);
            var alarms = ViewModel<AlarmsViewModel>(plugin);
            Ui(() =>
            {
                // Values are set on the view models the controls are bound to, not on the controls
                // themselves.
                additional.ExternalCjcValue = "21.5";
                additional.BiasChan0 = "0.25";
                additional.WireResComp1 = "1.5";
                // Changes only row 2 of the user table, X and Y.
                additional.UserTableX[2] = "40";
                additional.UserTableY[2] = "42.5";
                alarms.SelectedAlarmCurrent = AppResources.ALARM_CURRENT_HI;
                alarms.Namur = true;
                alarms.CustomCurrent = "21.75";
            });
            Assert.True(plugin.Model.IsValid());
            Run(plugin.Model.GetWriteCommands());

            var read = ReadMpt(device);
            additional = ViewModel<AdditionalParametersViewModel>(read);
            alarms = ViewModel<AlarmsViewModel>(read);
            // Read back with three decimals, "21.5" as "21.500".
            Assert.Equal(("21.500", "0.250", "1.500", "40.000", "42.500"),
                (additional.ExternalCjcValue, additional.BiasChan0, additional.WireResComp1, additional.UserTableX[2], additional.UserTableY[2]));
            Assert.Equal((AppResources.ALARM_CURRENT_HI, true, "21.750"), (alarms.SelectedAlarmCurrent, alarms.Namur, alarms.CustomCurrent));
        }

        private MspDeviceVariablesConfigPage ReadMspVariables(Device device)
        {
            var page = new MspDeviceVariablesConfigPage(_modem, device, null);
            var view = page.FunctionView;
            Run(page.GetReadCommands());
            Ui(page.ReadCommandsDone);
            return page;
        }

        [Fact]
        public void Msp1DeviceVariableUnitsDampingOperationAndAlarmsWrittenAreReadBack()
        {
            var device = Scan(2);
            var page = ReadMspVariables(device);
            var diff = Field<DeviceVariableConfigurationController>(page, "_diffPressConfigurationController");
            Ui(() =>
            {
                // Only the differential-pressure variable gets the values checked after the read:
                // mbar, damping 2.5, operation index 1, and the alarm with its limits.
                Pick(Field<Picker>(diff, "_unitsPicker"), UnitCodes.mbar.GetDescription());
                Field<Entry>(diff, "_dampingEntry").Text = "2.5";
                Field<Picker>(diff, "_operationPicker").SelectedIndex = 1;
                Field<Switch>(diff, "_alarmEnabledSwitch").IsToggled = true;
                Field<Entry>(diff, "_alarmLowerLimitEntry").Text = "-10";
                Field<Entry>(diff, "_alarmUpperLimitEntry").Text = "90";
                Field<Entry>(diff, "_alarmHysteresisEntry").Text = "1";
            });
            // Every other pressure variable is set to kPa, and every temperature variable to
            // Celsius, before the page is checked and written.
            foreach (var name in new[] { "_pt1PressConfigurationController", "_pt2PressConfigurationController" })
            {
                var other = Field<DeviceVariableConfigurationController>(page, name);
                Ui(() => Pick(Field<Picker>(other, "_unitsPicker"), UnitCodes.kPa.GetDescription()));
            }
            foreach (var name in new[] { "_pt1SensorTempConfigurationController", "_pt2SensorTempConfigurationController", "_pt1CpuTempConfigurationController", "_pt2CpuTempConfigurationController", "_hubTempConfigurationController" })
            {
                var other = Field<DeviceVariableConfigurationController>(page, name);
                Ui(() => Pick(Field<Picker>(other, "_unitsPicker"), UnitCodes.Celsius.GetDescription()));
            }
            Assert.True(page.IsValid());
            var written = page.GetWriteCommands().ToList();
            Run(written);
            // Matched by description prefix: one of the written commands must start with the
            // description of a Command139 for Pt1MinusPt2 on this device.
            Assert.Contains(written, c => c.Description.StartsWith(new Hart.Msp1Specific.Commands.Command139(new Hart.Msp1Specific.Device(device), Hart.Msp1Specific.Commands.Dv0Sub.Pt1MinusPt2).Description));

            diff = Field<DeviceVariableConfigurationController>(ReadMspVariables(device), "_diffPressConfigurationController");
            Assert.Equal(UnitCodes.mbar.GetDescription(), Field<Picker>(diff, "_unitsPicker").SelectedItem);
            // Damping comes back as "2.5", not padded to three decimals as on other tabs.
            Assert.Equal("2.5", Field<Entry>(diff, "_dampingEntry").Text);
            Assert.Equal(1, Field<Picker>(diff, "_operationPicker").SelectedIndex);
            Assert.True(Field<Switch>(diff, "_alarmEnabledSwitch").IsToggled);
            Assert.Equal(("-10", "90", "1"), (Field<Entry>(diff, "_alarmLowerLimitEntry").Text, Field<Entry>(diff, "_alarmUpperLimitEntry").Text, Field<Entry>(diff, "_alarmHysteresisEntry").Text));
        }

        [Fact]
        public void DeviceVariableWithBadTextIsInvalidSoNothingIsWritten()
        {
            var page = ReadMspVariables(Scan(2));
            var hub = Field<DeviceVariableConfigurationController>(page, "_hubTempConfigurationController");

            // Text that is not a number makes this one controller invalid, and that alone makes
            // the whole page invalid.
            Ui(() => Field<Entry>(hub, "_dampingEntry").Text = "fast");

            Assert.False(hub.IsValid());
            Assert.False(page.IsValid());
        }

        [Fact]
        public void Msp1AssignmentsAndOutputAlarmsWrittenAreReadBack()
        {
            var device = Scan(2);
            var page = new MspConfigurationFunctionPage(_modem, device, null, null);
            Run(page.GetReadCommands());
            Ui(page.ReadCommandsDone);
            var assignments = Field<DynamicVariablesAssignmentsController>(page, "_dynamicVariablesAssignmentsController");
            var output = Field<OutputConfigController>(page, "_outputConfigController");
            Ui(() =>
            {
                // PV index 2 and QV index 7 are read back as the same indexes below.
                Field<Picker>(assignments, "_pvPicker").SelectedIndex = 2;
                Field<Picker>(assignments, "_qvPicker").SelectedIndex = 7;
                Field<Switch>(output, "_alarmPressPc2Switch").IsToggled = true;
                Field<Switch>(output, "_outputModePicker").IsToggled = true;
            });
            Assert.True(page.IsValid());
            Run(page.GetWriteCommands());

            var read = new MspConfigurationFunctionPage(_modem, device, null, null);
            Run(read.GetReadCommands());
            Ui(read.ReadCommandsDone);
            assignments = Field<DynamicVariablesAssignmentsController>(read, "_dynamicVariablesAssignmentsController");
            output = Field<OutputConfigController>(read, "_outputConfigController");
            Assert.Equal((2, 7), (Field<Picker>(assignments, "_pvPicker").SelectedIndex, Field<Picker>(assignments, "_qvPicker").SelectedIndex));
            Assert.True(Field<Switch>(output, "_alarmPressPc2Switch").IsToggled);
            Assert.True(Field<Switch>(output, "_outputModePicker").IsToggled);
            // The hub temperature alarm was not touched and must stay off.
            Assert.False(Field<Switch>(output, "_alarmTempHubSwitch").IsToggled);
        }

        private static CommandsRunningPage RunningPage(IEnumerable<ICommand> commands)
        {
            // Builds the page that runs a command list, wiring NoErrorSingleCommandRunner and
            // CommandsRunner. Pages that run commands themselves receive it as their running-page
            // factory.
            return new CommandsRunningPage(p => new NoErrorSingleCommandRunner(p), r => new CommandsRunner(r), commands);
        }

        private (ConsoleScreen, WriteProtectPage, Switch) StartWriteProtect(Device device)
        {
            WriteProtectPage page = null;
            UiThread.Current.Invoke(() =>
            {
                // Built on the UI thread, and GetView is called so the page's controls, including
                // the switch, exist before the read fills them.
                page = new WriteProtectPage(_modem, device, RunningPage);
                page.GetView();
            });
            Run(page.GetReadCommands());
            Ui(page.ReadCommandsDone);
            // Returns the screen as well, so the test can answer the prompt that toggling the
            // switch brings up.
            return (_screen, page, Field<Switch>(page, "_writeProtectSwitch"));
        }

        [Fact]
        public void WriteProtectSwitchedOnWithTheCodeIsReadBack()
        {
            var device = Scan(1);
            var (screen, page, protect) = StartWriteProtect(device);

            Ui(() => protect.IsToggled = true);
            // Types the code into screen item 1; OK then confirms the prompt.
            screen.Execute("text 1 00000000");
            Tap(screen, "OK");
            // The pause and WaitIdle give the write started by OK time to finish before the page
            // is read again.
            System.Threading.Thread.Sleep(500);
            UiThread.Current.WaitIdle();

            Run(page.GetReadCommands());
            Ui(page.ReadCommandsDone);
            Assert.True(protect.IsToggled);
            // Command15, read straight from the device, checks what the device holds and not only
            // what the page shows.
            var command15 = new Command15(device);
            Run(new[] { new HartLongCommandTransaction(_modem, command15) });
            Assert.Equal(WriteProtectCodes.Yes, command15.WriteProtecCode);
        }

        [Fact]
        public void WriteProtectPasswordCancelledPutsTheSwitchBack()
        {
            var (screen, page, protect) = StartWriteProtect(Scan(1));

            Ui(() => protect.IsToggled = true);
            // Cancelling the prompt must turn the switch back off.
            Tap(screen, AppResources.Cancel);

            Assert.False(protect.IsToggled);
        }

        [Fact]
        public void SelectedTransducerRegistersShowBothTransducers()
        {
            var device = Scan(2);
            SelectedTransducerRegistersPage page = null;
            UiThread.Current.Invoke(() =>
            {
                page = new SelectedTransducerRegistersPage(_modem, device, p => new NoErrorSingleCommandRunner(p), r => new CommandsRunner(r));
                // SendAppearing starts the page's own reads, as showing it would. The sleep and
                // WaitIdle give them time to finish.
                page.SendAppearing();
            });
            System.Threading.Thread.Sleep(500);
            UiThread.Current.WaitIdle();

            // Each _labels field holds an object with a public Address field, which is a Label.
            // Its text is read by reflection and must be "1" and then "2".
            var addresses = new[] { "_labels1", "_labels2" }
                .Select(name => ((Label)Field<object>(page, name).GetType().GetField("Address").GetValue(Field<object>(page, name))).Text);
            Assert.Equal(new[] { "1", "2" }, addresses);
        }

        [Fact]
        public void FixedCurrentSetOnTheFunctionsPageIsWhatTheDeviceOutputsUntilExit()
        {
            var device = Scan(1);
            // The page is created and pushed onto the app's navigation on the UI thread; its
            // buttons start the command runs checked below.
            var page = UiThread.Current.Invoke(() => new CommonPracticeFunctionsPage(_modem, device, p => new NoErrorSingleCommandRunner(p), r => new CommandsLoopRunner(r), RunningPage));
            UiThread.Current.Invoke(() => Application.Current.MainPage.Navigation.PushAsync(page));
            // Reads the current label on the UI thread. Fixed checks the flag in the device's last
            // field device status.
            string Current() => UiThread.Current.Invoke(() => Field<Label>(page, "_current").Text);
            bool Fixed() => device.FieldDeviceStatus.Value.HasFlag(Hart.Universal.Statuses.FieldDeviceStatusFlags.PrimaryVariableAnalogOutputFixed);
            void Press(string button, string current)
            {
                // Waits until the button is enabled again before typing the current and clicking,
                // so each press follows the end of the previous one.
                Assert.True(WaitFor(() => UiThread.Current.Invoke(() => Field<Button>(page, button).IsEnabled)));
                UiThread.Current.Invoke(() =>
                {
                    Field<Entry>(page, "_enterCurrentValue").Text = current;
                    Field<Button>(page, button).SendClicked();
                });
            }

            Press("_setFixedCurrent", "12.5");
            // Both must hold: the label shows 12.500 mA and the device reports its output as
            // fixed.
            Assert.True(WaitFor(() => Current() == "12.500 [mA]" && Fixed()));
            Press("_setFixedCurrent", "4.25");
            Assert.True(WaitFor(() => Current() == "4.250 [mA]"));

            // Exit after two fixed values gives the live current back.
            Press("_exitFixedCurrentMode", "4.25");
            // After exit the fixed flag clears and the label moves off 4.250. The next assert also
            // rules out 0.000, so a live value is shown.
            Assert.True(WaitFor(() => !Fixed() && Current() != "4.250 [mA]"));
            Assert.NotEqual("0.000 [mA]", Current());
            // Pops the page so the tests that follow start from the app's root page.
            UiThread.Current.Invoke(() => Application.Current.MainPage.Navigation.PopAsync());
        }
    }
}
