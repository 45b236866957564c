/*
 * Builds a settings page that joins a PID parameters controller and an advanced parameters
 * controller into one table view and one command set for a device reached through a modem. Read
 * and write command lists are the PID controller's commands followed by the advanced controller's.
 * Both controllers get the read-done and write-done callbacks, PID first. The page counts as valid
 * only when both controllers are valid.
 */
using System.Collections.Generic;
using System.Linq;
using Hart.CommandTransaction;
using Hart.Universal;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class ApisConfigurationFunctionPage : BaseModel
    {
        private readonly Device _device;
        private readonly IModem _modem;
        private readonly PID_ParametersController _PID_ParametersController = new PID_ParametersController();
        private readonly AdvancedParametersController _AdvancedParametersController = new AdvancedParametersController();

        public ApisConfigurationFunctionPage(IModem modem, Device device)
        {
            _device = device;
            _modem = modem;
        }

        /// <summary>
        /// Each access calls GetView, so each read builds a new table and asks both controllers for
        /// their views again.
        /// </summary>
        public View FunctionView => GetView();

        public override void ReadCommandsDone()
        {
            _PID_ParametersController.ReadEnds();
            _AdvancedParametersController.ReadEnds();
        }

        public override void WriteCommandsDone()
        {
            _PID_ParametersController.WriteEnds();
            _AdvancedParametersController.WriteEnds();
        }

        public override bool IsValid()
        {
            // The && short-circuits, so the advanced controller is not checked when the PID
            // controller is invalid.
            return _PID_ParametersController.IsValid() && _AdvancedParametersController.IsValid();
        }

        public override IEnumerable<ICommand> GetReadCommands()
        {
            // Concat keeps PID commands ahead of advanced ones and enumerates neither list until
            // the caller iterates.
            return _PID_ParametersController.GetReadCommands(_modem, _device).Concat(_AdvancedParametersController.GetReadCommands(_modem, _device));
        }

        public override IEnumerable<ICommand> GetWriteCommands()
        {
            return _PID_ParametersController.GetWriteCommands(_modem, _device).Concat(_AdvancedParametersController.GetWriteCommands(_modem, _device));
        }

        private View GetView()
        {
            // HasUnevenRows lets each single-cell section grow to the height of the controller
            // view it wraps.
            var tableView = new TableView()
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true
            };

            var pidView = _PID_ParametersController.View();
            // Only the advanced view is built with the device.
            var advancedView = _AdvancedParametersController.View(_device);

            tableView.Root = new TableRoot()
            {
                new TableSection(AppResources.PID_parameters)
                {
                    new ViewCell()
                    {
                        View = pidView
                    }
                },
                new TableSection(AppResources.Advanced_parameters)
                {
                    new ViewCell()
                    {
                        View = advancedView
                    }
                }
            };
            return tableView;
        }
    }
}
