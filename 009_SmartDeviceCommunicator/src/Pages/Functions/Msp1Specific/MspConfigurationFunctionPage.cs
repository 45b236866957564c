/*
 * Combines two controllers into one configuration model. Reads and writes run the dynamic-variable
 * commands first, then the output-configuration commands, and the read-done and write-done notices
 * go to both controllers in the same order. The page is valid only when both controllers are. The
 * view is a four-section TableView whose content comes from the controllers, plus a button that
 * pushes the transducer registers page, which the factory builds for the same modem and device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    /// <summary>
    /// Combines the dynamic variable assignments, output configuration and alarms into one page and
    /// one command list, with a button that opens the selected transducer registers.
    /// </summary>
    public class MspConfigurationFunctionPage : BaseModel
    {
        private readonly IModem _modem;
        private readonly Device _device;
        private readonly INavigation _navigation;
        private readonly Func<IModem, Device, SelectedTransducerRegistersPage> _selectedTransducerRegistersPageFact;
        /// <summary>
        /// Both controllers are created with the page and live as long as it does; they supply the
        /// view pieces and the commands.
        /// </summary>
        private readonly DynamicVariablesAssignmentsController _dynamicVariablesAssignmentsController = new DynamicVariablesAssignmentsController();
        private readonly OutputConfigController _outputConfigController = new OutputConfigController();

        private readonly Button _transducerRegistersButton = new Button
        {
            Text = AppResources.OpenSelectedTransducerRegisters,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        public MspConfigurationFunctionPage(IModem modem, Device device, INavigation navigation,
            Func<IModem, Device, SelectedTransducerRegistersPage> selectedTransducerRegistersPageFact)
        {
            _modem = modem;
            _device = device;
            _navigation = navigation;
            _selectedTransducerRegistersPageFact = selectedTransducerRegistersPageFact;
            // The handler is attached once, in the constructor, so each click pushes one new page.
            _transducerRegistersButton.Clicked += TransducerRegistersButtonOnClicked;
        }

        /// <summary>
        /// Each access calls GetView, which builds a new TableView and asks the controllers for
        /// their views again.
        /// </summary>
        public View FunctionView => GetView();

        private void TransducerRegistersButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // The pushed page receives the same modem and device this page uses.
            _navigation.PushAsync(_selectedTransducerRegistersPageFact(_modem, _device));
        }

        public override void ReadCommandsDone()
        {
            _dynamicVariablesAssignmentsController.ReadEnds();
            _outputConfigController.ReadEnds();
        }

        public override void WriteCommandsDone()
        {
            _dynamicVariablesAssignmentsController.WriteEnds();
            _outputConfigController.WriteEnds();
        }

        public override bool IsValid()
        {
            // The && short-circuits, so the output controller is not asked when the
            // dynamic-variables controller is already invalid.
            return _dynamicVariablesAssignmentsController.IsValid() && _outputConfigController.IsValid();
        }

        public override IEnumerable<ICommand> GetReadCommands()
        {
            // The read order is fixed by Concat: dynamic-variable commands first, then
            // output-configuration commands.
            return _dynamicVariablesAssignmentsController.GetReadCommands(_modem, _device)
                .Concat(_outputConfigController.GetReadCommands(_modem, _device));
        }

        public override IEnumerable<ICommand> GetWriteCommands()
        {
            return _dynamicVariablesAssignmentsController.GetWriteCommands(_modem, _device)
                .Concat(_outputConfigController.GetWriteCommands(_modem, _device));
        }

        private View GetView()
        {
            return new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true,
                Root = new TableRoot
                {
                    new TableSection(AppResources.DynamicVariablesAssignments)
                    {
                        // The output-configuration and alarms sections both come from the same
                        // output controller; the button section has an empty title.
                        new ViewCell { View = _dynamicVariablesAssignmentsController.View() },
                    },
                    new TableSection(AppResources.OutputConfiguration)
                    {
                        new ViewCell { View = _outputConfigController.OutputConfigView() },
                    },
                    new TableSection(AppResources.Alarms)
                    {
                        new ViewCell { View = _outputConfigController.AlarmsView() },
                    },
                    new TableSection("")
                    {
                        new ViewCell { View = _transducerRegistersButton },
                    }
                }
            };
        }
    }
}
