/*
 * Shows a settings-style table of buttons that open the valve-positioner monitoring, function and
 * diagnostic screens, and also serves as the model that reads one device command. Each button
 * handler calls a factory with the current modem and HartDevice and pushes the new page onto the
 * navigation stack. The built-in functions, autotuning, manual diagnostic, step response and
 * static test buttons first refuse when the common data reports write protection on. GetView
 * builds the table and keeps the manual-diagnostic row in ManualDiagPosition; GetReadCommands
 * creates a fresh ApisCommand151, and ReadCommandsDone copies its pressure-sensor flag into the
 * common data and uses it to show or hide that row, so both must run before ReadCommandsDone.
 */
using System;
using System.Collections.Generic;
using Hart.TalbeRa.Commands;
using Hart.CommandTransaction;
using Hart.Universal;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Tables;
using SmartDeviceCommunicator.Pages.Base;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    /// <summary>
    /// Although named a page, it is a BaseModel: the view comes separately from GetView, and the
    /// overrides below take part in the command read/write cycle.
    /// </summary>
    public class ApisFunctionsPage : BaseModel, IDisposable
    {
        private readonly INavigation _navigation;
        /// <summary>
        /// The factories are invoked on every click, so a page is requested anew for each
        /// navigation rather than built once up front.
        /// </summary>
        private readonly Func<IModem, Device, ExternalProcessMonitoringPage> _externalProcessMonitoringPageFact;
        private readonly Func<IModem, Device, ExternalFunctionsPage> _externalFunctionsPageFact;
        private readonly Func<IModem, Device, ExternalAutotuningPage> _externalAutotuningPageFact;
        private readonly Func<IModem, Device, ExternalHistoryPage> _externalHistoryPageFact;
        private readonly Func<IModem, Device, ExternalOnlineDiagPage> _externalOnlineDiagPageFact;
        private readonly Func<IModem, Device, ExternalManualDiagPage> _externalManualDiagPageFact;
        private readonly Func<IModem, Device, ExternalDynamicTestDiagPage> _externalDynamicTestDiagPageFact;
        private readonly Func<IModem, Device, ExternalStaticTestDiagPage> _externalStaticTestDiagPageFact;
        private readonly Func<IModem, Device, ExternalEventsDiagPage> _externalEventsDiagPageFact;
        /// <summary>
        /// Supplies the write-protect code checked before each guarded navigation and receives the
        /// pressure-sensor flag in ReadCommandsDone; it is the instance passed in, so anything else
        /// holding it sees the same values.
        /// </summary>
        private readonly Common.ApisCommonData _apisCommonData;
        /// <summary>
        /// Set by GetReadCommands and read by ReadCommandsDone; null until GetReadCommands has been
        /// called.
        /// </summary>
        private ApisCommand151 _apisCommand151;
        /// <summary>
        /// The manual-diagnostic row, created by GetView and shown or hidden by ReadCommandsDone;
        /// null until GetView runs.
        /// </summary>
        private View ManualDiagPosition;

        /// <summary>
        /// Process monitoring gets a Start label and icon, every other button gets Open; the
        /// buttons are created once per instance and reused by every GetView call.
        /// </summary>
        private readonly Button _processMonitoringPageButton = new Button
        {
            Text = AppResources.Start, ImageSource = "Start.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _builtInFunctionsButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _precisionAutotuningButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _historyButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _onlineDiagButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _manualDiagButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _dynamicTestButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _staticTestButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        private readonly Button _eventsDiagButton = new Button
        {
            Text = AppResources.Open,
            ImageSource = "read.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        /// <summary>
        /// Handlers are attached before the factory fields are filled, which works because the
        /// handlers only read those fields when clicked, after the constructor has returned.
        /// </summary>
        public ApisFunctionsPage(IModem modem, Device device, Common.ApisCommonData apisCommonData, INavigation navigation,
            Func<IModem, Device, ExternalProcessMonitoringPage> externalProcessMonitoringPageFact, Func<IModem, Device, ExternalFunctionsPage> externalFunctionsPageFact, Func<IModem, Device, ExternalAutotuningPage> externalAutotuningPageFact, Func<IModem, Device, ExternalHistoryPage> externalHistoryPageFact, Func<IModem, Device, ExternalOnlineDiagPage> externalOnlineDiagPageFact, Func<IModem, Device, ExternalManualDiagPage> externalManualDiagPageFact, Func<IModem, Device, ExternalDynamicTestDiagPage> externalDynamicTestDiagPage, Func<IModem, Device, ExternalStaticTestDiagPage> externalStaticTestDiagPageFact, Func<IModem, Device, ExternalEventsDiagPage> externalEventsDiagPageFact)
        {
            Modem = modem;
            HartDevice = device;
            _apisCommonData = apisCommonData;
            _navigation = navigation;
            // OnAppearing has an empty body, so this call changes nothing.
            OnAppearing();

            _processMonitoringPageButton.Clicked += _processMonitoringPageButton_Clicked;
            _builtInFunctionsButton.Clicked += _builtInFunctionsButton_Clicked;
            _precisionAutotuningButton.Clicked += _precisionAutotuningButton_Clicked;
            _historyButton.Clicked += _historyButton_Clicked;
            _onlineDiagButton.Clicked += _onlineDiagButton_Clicked;
            _manualDiagButton.Clicked += _manualDiagButton_Clicked;
            _dynamicTestButton.Clicked += _dynamicTestButton_Clicked;
            _staticTestButton.Clicked += _staticTestButton_Clicked;
            _eventsDiagButton.Clicked += _eventsDiagButton_Clicked;

            _externalProcessMonitoringPageFact = externalProcessMonitoringPageFact;
            _externalFunctionsPageFact = externalFunctionsPageFact;
            _externalAutotuningPageFact = externalAutotuningPageFact;
            _externalHistoryPageFact = externalHistoryPageFact;
            _externalOnlineDiagPageFact = externalOnlineDiagPageFact;
            _externalManualDiagPageFact = externalManualDiagPageFact;
            _externalManualDiagPageFact = externalManualDiagPageFact;
            _externalDynamicTestDiagPageFact = externalDynamicTestDiagPage;
            _externalStaticTestDiagPageFact = externalStaticTestDiagPageFact;
            _externalEventsDiagPageFact = externalEventsDiagPageFact;
        }

        /// <summary>
        /// Opens without a write-protect check, as do online diagnostics, work history and process
        /// monitoring.
        /// </summary>
        private void _eventsDiagButton_Clicked(object sender, EventArgs e)
        {
            // PushAsync is not awaited, so the handler returns at once and any failure of the push
            // lands on the returned task rather than here.
            _navigation.PushAsync(_externalEventsDiagPageFact(Modem, HartDevice));
        }

        private void _staticTestButton_Clicked(object sender, EventArgs e)
        {
            // Only the Yes code blocks; any other value lets the page open, and the same
            // guard repeats in the dynamic, manual, autotuning and built-in functions handlers.
            if (_apisCommonData.IsWriteProtected == WriteProtectCodes.Yes)
            {
                GraphicLib.MessageShow(AppResources.Error, AppResources.DeviceIsWriteProtected);
                return;
            }
            _navigation.PushAsync(_externalStaticTestDiagPageFact(Modem, HartDevice));
        }

        private void _dynamicTestButton_Clicked(object sender, EventArgs e)
        {
            if (_apisCommonData.IsWriteProtected == WriteProtectCodes.Yes)
            {
                GraphicLib.MessageShow(AppResources.Error, AppResources.DeviceIsWriteProtected);
                return;
            }
            _navigation.PushAsync(_externalDynamicTestDiagPageFact(Modem, HartDevice));
        }

        private void _manualDiagButton_Clicked(object sender, EventArgs e)
        {
            if (_apisCommonData.IsWriteProtected == WriteProtectCodes.Yes)
            {
                GraphicLib.MessageShow(AppResources.Error, AppResources.DeviceIsWriteProtected);
                return;
            }
            _navigation.PushAsync(_externalManualDiagPageFact(Modem, HartDevice));
        }

        private void _onlineDiagButton_Clicked(object sender, EventArgs e)
        {
            _navigation.PushAsync(_externalOnlineDiagPageFact(Modem, HartDevice));
        }

        private void _historyButton_Clicked(object sender, EventArgs e)
        {
            _navigation.PushAsync(_externalHistoryPageFact(Modem, HartDevice));
        }

        /// <summary>
        /// Autotuning is guarded like the diagnostic tests, so on a protected device the error
        /// message is shown and nothing is pushed.
        /// </summary>
        private void _precisionAutotuningButton_Clicked(object sender, EventArgs e)
        {
            if (_apisCommonData.IsWriteProtected == WriteProtectCodes.Yes)
            {
                GraphicLib.MessageShow(AppResources.Error, AppResources.DeviceIsWriteProtected);
                return;
            }
            _navigation.PushAsync(_externalAutotuningPageFact(Modem, HartDevice));
        }

        private void _builtInFunctionsButton_Clicked(object sender, EventArgs e)
        {
            if (_apisCommonData.IsWriteProtected == WriteProtectCodes.Yes)
            {
                GraphicLib.MessageShow(AppResources.Error, AppResources.DeviceIsWriteProtected);
                return;
            }
            _navigation.PushAsync(_externalFunctionsPageFact(Modem, HartDevice));
        }

        /// <summary>
        /// The factory receives Modem and HartDevice as they are at click time, not as they were at
        /// construction.
        /// </summary>
        private void _processMonitoringPageButton_Clicked(object sender, EventArgs e)
        {
            _navigation.PushAsync(_externalProcessMonitoringPageFact(Modem, HartDevice));
        }

        /// <summary>
        /// Public and settable; since handlers read it when clicked, assigning a different device
        /// changes what the next opened page receives.
        /// </summary>
        public Device HartDevice { get; set; }
        private IModem Modem { get; set; }

        /// <summary>
        /// Both hooks are protected, non-virtual and empty; they are called from the constructor,
        /// WriteCommandsDone, ReadCommandsDone and Dispose.
        /// </summary>
        protected void OnAppearing()
        {
        }

        protected void OnDisappearing()
        {
        }

        /// <summary>
        /// Nothing here is user-editable, so validation always passes.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        public override void WriteCommandsDone()
        {
            OnAppearing();
        }

        /// <summary>
        /// Requires GetReadCommands to have set _apisCommand151 and GetView to have set
        /// ManualDiagPosition, or the dereferences below throw NullReferenceException; the plugin
        /// calls GetView in its constructor, which covers the second.
        /// </summary>
        public override void ReadCommandsDone()
        {
            OnAppearing();

            // Example: if command 151 reports a pressure sensor, the flag becomes true and the
            // manual-diagnostic row is shown and clickable; if it reports none, the row is hidden
            // and disabled.
            _apisCommonData.PressureSensor = _apisCommand151.PressureSensor;
            ManualDiagPosition.IsEnabled = _apisCommonData.PressureSensor;
            ManualDiagPosition.IsVisible = _apisCommonData.PressureSensor;
        }

        /// <summary>
        /// A new command object is built on each call, so ReadCommandsDone always reads the result
        /// of the most recent request.
        /// </summary>
        public override IEnumerable<ICommand> GetReadCommands()
        {
            _apisCommand151 = new ApisCommand151(HartDevice);

            // A single transaction that sends command 151 through the modem as the primary master.
            var commands = new List<ICommand>
            {
                new HartLongCommandTransaction(Modem, _apisCommand151, AppSettings.PrimaryMaster)
            };

            return commands;
        }

        /// <summary>
        /// The page writes nothing, and it returns an empty list rather than null so the result can
        /// be iterated without a check.
        /// </summary>
        public override IEnumerable<ICommand> GetWriteCommands()
        {
            return new List<ICommand>();
        }

        /// <summary>
        /// Builds a new table on each call but places the same button instances in it and reassigns
        /// ManualDiagPosition, so only the row from the latest call is toggled by ReadCommandsDone.
        /// </summary>
        public View GetView()
        {
            var table = new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true
            };

            var processVariablesPosition = FormsHelper.CreateGroup(
                FormsHelper.CreatePosition(AppResources.ProcessMonitoring + "",
                    _processMonitoringPageButton));

            var functionsPosition = FormsHelper.CreateGroup(
                FormsHelper.CreatePosition(AppResources.BuiltInFunctions + "",
                    _builtInFunctionsButton),
                FormsHelper.CreatePosition(AppResources.PrecisionAutotuning + "",
                    _precisionAutotuningButton)
            );

            // Kept in a field rather than a local because ReadCommandsDone needs it after the read
            // completes.
            ManualDiagPosition = FormsHelper.CreatePosition(AppResources.ManualDiagFunction + "", _manualDiagButton);

            var diagPosition = FormsHelper.CreateGroup(
                FormsHelper.CreatePosition(AppResources.WorkHistory + "", _historyButton),
                FormsHelper.CreatePosition(AppResources.EventsHistory + "", _eventsDiagButton),
                FormsHelper.CreatePosition(AppResources.OnlineDiagnostics + "", _onlineDiagButton),
                ManualDiagPosition,
                FormsHelper.CreatePosition(AppResources.StepResponseTest + "", _dynamicTestButton),
                FormsHelper.CreatePosition(AppResources.StaticCharacteristics + "", _staticTestButton)
            );

            // Three sections, each holding one ViewCell that wraps a whole group of rows.
            table.Root = new TableRoot
            {
                new TableSection(AppResources.ProcessVariables)
                {
                    new ViewCell {View = processVariablesPosition}
                },
                new TableSection(AppResources.Functions)
                {
                    new ViewCell {View = functionsPosition}
                },
                new TableSection(AppResources.Diagnostic)
                {
                    new ViewCell {View = diagPosition}
                }
            };

            return table;
        }

        /// <summary>
        /// Only calls OnDisappearing, whose body is empty.
        /// </summary>
        public void Dispose()
        {
            OnDisappearing();
        }
    }
}
