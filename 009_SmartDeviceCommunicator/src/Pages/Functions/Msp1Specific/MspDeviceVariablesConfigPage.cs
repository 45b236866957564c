/*
 * Builds one settings form for eight device variables: differential pressure, two transducer
 * pressures, two sensor temperatures, two CPU temperatures and the hub temperature. Each variable
 * is handled by its own DeviceVariableConfigurationController, and this page fans every BaseModel
 * call out to all eight. The table view gets one section per controller. Read and write commands
 * are joined into one sequence in a fixed order. The page also forwards the end-of-read and
 * end-of-write notices and combines the controllers' validity checks, so the eight controllers
 * share no state except the modem and device they are given.
 */
using System.Collections.Generic;
using System.Linq;
using Hart.CommandTransaction;
using Hart.Msp1Specific;
using Hart.Universal;
using SmartDeviceCommunicator.Pages.Base;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Msp1Specific
{
    public class MspDeviceVariablesConfigPage : BaseModel
    {
        /// <summary>
        /// Modem and device are only passed through to the controllers when they build their read
        /// and write commands.
        /// </summary>
        private readonly IModem _modem;
        private readonly Hart.Universal.Device _device;

        /// <summary>
        /// Each controller owns the form and the commands for a single device variable code; the
        /// usePressureUnits flag picks the pressure or the temperature form.
        /// </summary>
        private readonly DeviceVariableConfigurationController _diffPressConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.CisnienieRoznicowe, usePressureUnits: true);

        private readonly DeviceVariableConfigurationController _pt1PressConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.CisnieniePt1, usePressureUnits: true);

        private readonly DeviceVariableConfigurationController _pt2PressConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.CisnieniePt2, usePressureUnits: true);

        private readonly DeviceVariableConfigurationController _pt1SensorTempConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.TemperaturaCzujnikaPt1, usePressureUnits: false);

        private readonly DeviceVariableConfigurationController _pt2SensorTempConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.TemperaturaCzujnikaPt2, usePressureUnits: false);

        private readonly DeviceVariableConfigurationController _pt1CpuTempConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.TemperaturaCpuPt1, usePressureUnits: false);

        private readonly DeviceVariableConfigurationController _pt2CpuTempConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.TemperaturaCpuPt2, usePressureUnits: false);

        private readonly DeviceVariableConfigurationController _hubTempConfigurationController
            = new DeviceVariableConfigurationController(DeviceVariableCodes.TemperaturaHuba, usePressureUnits: false);

        /// <summary>
        /// Keeps the modem and device for the command builders; the controllers themselves are
        /// already created by the field initializers.
        /// </summary>
        public MspDeviceVariablesConfigPage(IModem modem, Hart.Universal.Device device, INavigation navigation)
        {
            _modem = modem;
            _device = device;
        }

        /// <summary>
        /// Builds a new TableView on each get and asks every controller for its View() again, so a
        /// caller should read this once and keep the result.
        /// </summary>
        public View FunctionView
        {
            get
            {
                var table = new TableView
                {
                    Intent = TableIntent.Settings,
                    HasUnevenRows = true,
                    Root = new TableRoot
                    {
                        new TableSection("Diff pressure configuration")
                        {
                            // Section order here matches the order of the controller calls in the
                            // command and notification methods below.
                            new ViewCell {View = _diffPressConfigurationController.View()}
                        },
                        new TableSection("PC1 pressure configuration")
                        {
                            new ViewCell {View = _pt1PressConfigurationController.View()}
                        },
                        new TableSection("PC2 pressure configuration")
                        {
                            new ViewCell {View = _pt2PressConfigurationController.View()}
                        },
                        new TableSection("PC1 Sensor temp. configuration")
                        {
                            new ViewCell {View = _pt1SensorTempConfigurationController.View()}
                        },
                        new TableSection("PC2 Sensor temp. configuration")
                        {
                            new ViewCell {View = _pt2SensorTempConfigurationController.View()}
                        },
                        new TableSection("PC1 CPU temp. configuration")
                        {
                            new ViewCell {View = _pt1CpuTempConfigurationController.View()}
                        },
                        new TableSection("PC2 CPU temp. configuration")
                        {
                            new ViewCell {View = _pt2CpuTempConfigurationController.View()}
                        },
                        new TableSection("HUB CPU temp. configuration")
                        {
                            new ViewCell {View = _hubTempConfigurationController.View()}
                        }
                    }
                };

                return table;
            }
        }

        /// <summary>
        /// Tells every controller that reading has finished, in the same order as their commands
        /// appear in GetReadCommands.
        /// </summary>
        public override void ReadCommandsDone()
        {
            _diffPressConfigurationController.ReadEnds();
            _pt1PressConfigurationController.ReadEnds();
            _pt2PressConfigurationController.ReadEnds();
            _pt1SensorTempConfigurationController.ReadEnds();
            _pt2SensorTempConfigurationController.ReadEnds();
            _pt1CpuTempConfigurationController.ReadEnds();
            _pt2CpuTempConfigurationController.ReadEnds();
            _hubTempConfigurationController.ReadEnds();
        }

        /// <summary>
        /// Tells every controller that writing has finished, so each can act on its part of the
        /// completed write.
        /// </summary>
        public override void WriteCommandsDone()
        {
            _diffPressConfigurationController.WriteEnds();
            _pt1PressConfigurationController.WriteEnds();
            _pt2PressConfigurationController.WriteEnds();
            _pt1SensorTempConfigurationController.WriteEnds();
            _pt2SensorTempConfigurationController.WriteEnds();
            _pt1CpuTempConfigurationController.WriteEnds();
            _pt2CpuTempConfigurationController.WriteEnds();
            _hubTempConfigurationController.WriteEnds();
        }

        /// <summary>
        /// Valid only when all eight controllers are valid; &amp;&amp; stops at the first invalid
        /// one, so later controllers' IsValid is not called then.
        /// </summary>
        public override bool IsValid()
        {
            return _diffPressConfigurationController.IsValid()
                   && _pt1PressConfigurationController.IsValid()
                   && _pt2PressConfigurationController.IsValid()
                   && _pt1SensorTempConfigurationController.IsValid()
                   && _pt2SensorTempConfigurationController.IsValid()
                   && _pt1CpuTempConfigurationController.IsValid()
                   && _pt2CpuTempConfigurationController.IsValid()
                   && _hubTempConfigurationController.IsValid();
        }

        /// <summary>
        /// All eight GetReadCommands calls run now, while this method runs; the returned sequence
        /// then yields the differential pressure commands first and the hub temperature commands
        /// last.
        /// </summary>
        public override IEnumerable<ICommand> GetReadCommands()
        {
            return _diffPressConfigurationController.GetReadCommands(_modem, _device)
                       .Concat(_pt1PressConfigurationController.GetReadCommands(_modem, _device))
                       .Concat(_pt2PressConfigurationController.GetReadCommands(_modem, _device))
                       .Concat(_pt1SensorTempConfigurationController.GetReadCommands(_modem, _device))
                       .Concat(_pt2SensorTempConfigurationController.GetReadCommands(_modem, _device))
                       .Concat(_pt1CpuTempConfigurationController.GetReadCommands(_modem, _device))
                       .Concat(_pt2CpuTempConfigurationController.GetReadCommands(_modem, _device))
                       .Concat(_hubTempConfigurationController.GetReadCommands(_modem, _device));
        }

        /// <summary>
        /// Same ordering rule as GetReadCommands, but each controller is asked for its write
        /// commands.
        /// </summary>
        public override IEnumerable<ICommand> GetWriteCommands()
        {
            return _diffPressConfigurationController.GetWriteCommands(_modem, _device)
                       .Concat(_pt1PressConfigurationController.GetWriteCommands(_modem, _device))
                       .Concat(_pt2PressConfigurationController.GetWriteCommands(_modem, _device))
                       .Concat(_pt1SensorTempConfigurationController.GetWriteCommands(_modem, _device))
                       .Concat(_pt2SensorTempConfigurationController.GetWriteCommands(_modem, _device))
                       .Concat(_pt1CpuTempConfigurationController.GetWriteCommands(_modem, _device))
                       .Concat(_pt2CpuTempConfigurationController.GetWriteCommands(_modem, _device))
                       .Concat(_hubTempConfigurationController.GetWriteCommands(_modem, _device));
        }
    }
}
