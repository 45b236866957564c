/*
 * The MPT input configuration: input type, sensor type, sensor connection, input range and
 * measure type, read with command 145 and written with command 146. The alarms and additional
 * parameters sub-models add their own commands to the same read and write lists. Each setter
 * raises its own change event so that the view models, which reset the later choices when an
 * earlier one changes, stay in step. The sensor connection is kept as its shown description: an
 * RTD wiring for a resistance input, a cold-junction option for a voltage input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hart.CommandTransaction;
using Hart.MptSpecific;
using Hart.MptSpecific.Commands;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Extensions;
using SmartDeviceCommunicator.Pages.Base;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public class MptModel : BaseModel
    {
        private readonly IModem _modem;
        private readonly Device _device;
        private readonly AdditionalParametersModel _additionalParametersModel;
        private readonly AlarmsModel _alarmsModel;

        private Command145 _cmd145;
        private Command146 _cmd146;

        private string _selectedInputType = AppResources.Resistance;
        private SensorTypes _sensorType;
        private string _sensorConnection;
        private InputRanges _inputRange = InputRanges._400_Ohm;
        private MeasureTypeCodes _measureType;

        public event EventHandler SelectedInputTypeChanged;
        public event EventHandler SelectedSensorTypeChanged;
        public event EventHandler SelectedSensorConnectionChanged;
        public event EventHandler InputRangeChanged;
        public event EventHandler MeasureTypeChanged;

        public MptModel(IModem modem, Device device, AdditionalParametersModel additionalParametersModel, AlarmsModel alarmsModel)
        {
            _modem = modem;
            _device = device;
            _additionalParametersModel = additionalParametersModel;
            _alarmsModel = alarmsModel;
        }

        /// <summary>
        /// AppResources.Resistance or AppResources.Voltage.
        /// </summary>
        public string SelectedInputType
        {
            get => _selectedInputType;
            set
            {
                _selectedInputType = value;
                SelectedInputTypeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public SensorTypes SensorType
        {
            get => _sensorType;
            set
            {
                _sensorType = value;
                SelectedSensorTypeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string SensorConnection
        {
            get => _sensorConnection;
            set
            {
                _sensorConnection = value;
                SelectedSensorConnectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public InputRanges InputRange
        {
            get => _inputRange;
            set
            {
                _inputRange = value;
                InputRangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public MeasureTypeCodes MeasureType
        {
            get => _measureType;
            set
            {
                _measureType = value;
                MeasureTypeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsResistance => SelectedInputType == AppResources.Resistance;

        public override IEnumerable<ICommand> GetReadCommands()
        {
            _cmd145 = new Command145(_device);
            return new ICommand[] { new HartLongCommandTransaction(_modem, _cmd145, AppSettings.PrimaryMaster) }
                .Concat(_alarmsModel.GetReadCommands())
                .Concat(_additionalParametersModel.GetReadCommands());
        }

        public override IEnumerable<ICommand> GetWriteCommands()
        {
            // A resistance input sends the RTD wiring; a voltage input sends one or two
            // thermocouples (TCX2) with the cold-junction type in the low two bits.
            SensorConnections connection;
            CjcTypes cjcType = CjcTypes.NoCJC;
            if (IsResistance)
            {
                connection = SensorConnection.Parse<SensorConnections>(false, AppResources.ResourceManager);
            }
            else
            {
                var cjc = SensorConnection.Parse<MyCjcTypes>(false, AppResources.ResourceManager);
                connection = cjc >= MyCjcTypes.TCX2_NO_CJC ? SensorConnections._2x2_Wire : SensorConnections._2_Wire;
                cjcType = (CjcTypes)((byte)cjc & 3);
            }
            _cmd146 = new Command146(_device, InputRange, connection, cjcType, SensorType, MeasureType);
            return _additionalParametersModel.GetWriteCommands()
                .Concat(new ICommand[] { new HartLongCommandTransaction(_modem, _cmd146, AppSettings.PrimaryMaster) })
                .Concat(_alarmsModel.GetWriteCommands());
        }

        public override bool IsValid()
        {
            return SensorConnection != null && _additionalParametersModel.IsValid() && _alarmsModel.IsValid();
        }

        public override void ReadCommandsDone()
        {
            Apply(_cmd145.InputRange, _cmd145.SensorConnection, _cmd145.CjcType, _cmd145.SensorType, _cmd145.MeasureType);
            _alarmsModel.ReadCommandsDone();
            _additionalParametersModel.ReadCommandsDone();
        }

        public override void WriteCommandsDone()
        {
            Apply(_cmd146.InputRange, _cmd146.SensorConnection, _cmd146.CjcType, _cmd146.SensorType, _cmd146.MeasureType);
            _alarmsModel.WriteCommandsDone();
            _additionalParametersModel.WriteCommandsDone();
        }

        /// <summary>
        /// The input type goes first, then sensor type, connection and range, because the view
        /// models reset the later values whenever an earlier one changes.
        /// </summary>
        private void Apply(InputRanges inputRange, SensorConnections connection, CjcTypes cjcType, SensorTypes sensorType, MeasureTypeCodes measureType)
        {
            var resistance = inputRange == InputRanges._400_Ohm || inputRange == InputRanges._2200_Ohm;
            SelectedInputType = resistance ? AppResources.Resistance : AppResources.Voltage;
            SensorType = sensorType;
            SensorConnection = resistance
                ? connection.GetDescription(AppResources.ResourceManager)
                : ((MyCjcTypes)((connection == SensorConnections._2x2_Wire ? 4 : 0) + (byte)cjcType)).GetDescription(AppResources.ResourceManager);
            InputRange = inputRange;
            MeasureType = measureType;
        }
    }
}
