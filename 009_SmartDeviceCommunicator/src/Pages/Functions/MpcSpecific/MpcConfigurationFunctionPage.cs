/*
 * Combines three controllers into one MPC configuration model: transfer function, alarms and LCD.
 * The alarms controller comes from a factory that receives the device, so its kind can depend on
 * the device. Read and write command lists are the three controllers' arrays joined in that order.
 * When the commands are done, the matching ReadEnds or WriteEnds calls follow the same order. For
 * devices where IsMpc3 is true, the LCD part is left out of the view, validation and completion
 * calls, and it returns no commands.
 */
using System;
using Hart.CommandTransaction;
using Hart.Universal;
using SmartDeviceCommunicator.Pages.Base;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public class MpcConfigurationFunctionPage : BaseModel
    {
        private readonly Device _device;
        private readonly TransferFunctionController _transferFunctionController = new TransferFunctionController();
        private readonly IAlarmsController _alarmsController;
        private readonly LcdFunctionController _lcdFunctionController = new LcdFunctionController();
        private readonly IModem _modem;

        /// <summary>
        /// The factory runs only once, here, with the page's device.
        /// </summary>
        public MpcConfigurationFunctionPage(IModem modem, Device device, Func<Device, IAlarmsController> alarmsController)
        {
            _device = device;
            _modem = modem;
            _alarmsController = alarmsController(device);
        }

        /// <summary>
        /// Each read of this property builds a new TableView through GetView.
        /// </summary>
        public View FunctionView => GetView();

        public override void ReadCommandsDone()
        {
            _transferFunctionController.ReadEnds();
            _alarmsController.ReadEnds();
            // The LCD controller builds no read commands for Mpc3 devices, so its command fields
            // would be unset.
            if (!_device.IsMpc3())
            {
                _lcdFunctionController.ReadEnds();
            }
        }

        public override void WriteCommandsDone()
        {
            _transferFunctionController.WriteEnds();
            _alarmsController.WriteEnds();
            if (!_device.IsMpc3())
            {
                _lcdFunctionController.WriteEnds();
            }
        }

        public override bool IsValid()
        {
            // Mpc3 devices count as LCD-valid without a check, since their LCD controls are not
            // shown.
            var lcdframe = _device.IsMpc3() || _lcdFunctionController.IsValid();
            return _transferFunctionController.IsValid() && _alarmsController.IsValid() && lcdframe;
        }

        public override IEnumerable<ICommand> GetReadCommands()
        {
            // Each controller's GetReadCommands runs as soon as this method runs, replacing its
            // stored commands; Concat only joins the returned arrays.
            return
                _transferFunctionController.GetReadCommands(_modem, _device)
                    .Concat(_alarmsController.GetReadCommands(_modem, _device))
                    .Concat(_lcdFunctionController.GetReadCommands(_modem, _device));
        }

        /// <summary>
        /// The controllers parse entry text here and throw on invalid input, so IsValid must hold
        /// first. The LCD controller returns an empty array for Mpc3 devices, so no Mpc3 check is
        /// needed.
        /// </summary>
        public override IEnumerable<ICommand> GetWriteCommands()
        {
            return
                _transferFunctionController.GetWriteCommands(_modem, _device)
                    .Concat(_alarmsController.GetWriteCommands(_modem, _device))
                    .Concat(_lcdFunctionController.GetWriteCommands(_modem, _device));
        }

        /// <summary>
        /// Both branches build the same transfer function, output configuration and alarms
        /// sections; only non-Mpc3 devices get the LCD settings section, though the LCD view is
        /// created either way.
        /// </summary>
        private View GetView()
        {
            var tableView = new TableView
            {
                Intent = TableIntent.Settings,
                HasUnevenRows = true
            };
            var transferFunctionView = _transferFunctionController.View();
            var alarmsView = _alarmsController.AlarmsView();
            var outputConfigView = _alarmsController.OutputConfigView();
            var lcdConfigView = _lcdFunctionController.View();

            if (_device.IsMpc3())
            {
                tableView.Root = new TableRoot
            {
                new TableSection(AppResources.TransferFunction)
                {
                    new ViewCell { View = transferFunctionView },
                },
                new TableSection(AppResources.OutputConfiguration)
                {
                    new ViewCell { View = outputConfigView },
                },
                new TableSection(AppResources.Alarms)
                {
                    new ViewCell { View = alarmsView },
                }
            };
            }
            else
            {
                tableView.Root = new TableRoot
            {
                new TableSection(AppResources.TransferFunction)
                {
                    new ViewCell { View = transferFunctionView },
                },
                new TableSection(AppResources.OutputConfiguration)
                {
                    new ViewCell { View = outputConfigView },
                },
                new TableSection(AppResources.Alarms)
                {
                    new ViewCell { View = alarmsView },
                },
                new TableSection(AppResources.LcdSettings)
                {
                    new ViewCell { View = lcdConfigView },
                }
            };

            }
            return tableView;
        }
    }
}
