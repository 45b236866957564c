/*
 * Wraps one connected HART positioner behind synchronous calls that each build a device command,
 * send it as a long-frame transaction to the primary master and copy the reply into return values
 * or public fields. Single reads, writes and function starts go through ExecuteCommand, which
 * reports success through the shared CommandStatus flag. The block-wise monitoring read and the
 * histogram read hand arrays of transactions to the batch runner and fill DataRecord or the
 * histogram arrays from per-command event handlers, raising progress events. DeviceFuntionStatus
 * keeps a flag set of started functions, and nested IApisParameter classes move parameter groups
 * in and out of the device.
 */
using System;
using Hart.TalbeRa.Commands;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Runner;
using System.Collections.Generic;
using System.Threading;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common
{
	/// <summary>
	/// Most public methods send one or two commands and read the reply objects whether or not the
	/// exchange succeeded, so a caller should check the bool result before trusting returned values
	/// or updated fields.
	/// </summary>
	public class ApisDevice
	{
		#region Constructor

		/// <summary>
		/// Each command object below is built for this device, and each transaction is sent through
		/// this modem.
		/// </summary>
		public Hart.Universal.Device _device;
		public Hart.CommandTransaction.IModem _modem;

		/// <summary>
		/// Only this runner's CommandExecuted is subscribed in the constructor, so every
		/// ExecuteCommand call depends on it.
		/// </summary>
		private ISingleCommandRunner _singleCommandRunner;
		/// <summary>
		/// Used for the batched histogram and monitoring reads. The handlers for it are attached
		/// per read and detached when the read ends, not here.
		/// </summary>
		private ICommandsRunner _commandsRunner;

		public ApisDevice(Hart.CommandTransaction.IModem Modem, Hart.Universal.Device Device, ISingleCommandRunner SingleCommandRunner,
						  ICommandsRunner CommandsRunner)
		{
			_modem = Modem;
			_device = Device;

			// A new instance starts with no function flags set, whatever the device is actually
			// doing.
			DeviceFuntionStatus = FuntionEnum.DeviceFree;

			_singleCommandRunner = SingleCommandRunner; //runner for single commands and initial APIS reads
			_commandsRunner = CommandsRunner; //runner for Status view and histogram read

			// The single subscription that lets ExecuteCommand learn about success. The
			// constructor never detaches it.
			_singleCommandRunner.CommandExecuted += _singleCommandRunner_CommandExecuted;
		}
		#endregion

		#region Public APIS enums

		/// <summary>
		/// Bit flags so that several functions can be marked at once. For example, Down | Auto is 1
		/// + 8 = 9, and DeviceFree (0) means no bit is set.
		/// </summary>
		[Flags]
		public enum FuntionEnum : int
		{
			DeviceFree = 0,
			Down = 1 << 0,
			Up = 1 << 1,
			Stroke = 1 << 2,
			Auto = 1 << 3,
			DigitalDriving = 1 << 4,
			ManualDiagnostics = 1 << 5,
		}

		/// <summary>
		/// ActuatorType only ever returns Single or Double, so On_Off is never produced by this
		/// class.
		/// </summary>
		public enum ActuatorActingType : byte
		{
			Single = 0x00,
			Double = 0x01,
			On_Off = 0x02
		}

		public enum EventSourceEnum
		{
			Key = 0x00,
			Hart = 0x01,
			System = 0x02
		}

		/// <summary>
		/// Event codes used by devices with SoftwareRevision 30 or higher. GetApisEventFromByte
		/// maps older devices onto these values by member name.
		/// </summary>
		public enum ApisEventEnum
		{
			EventNull = 0x00,

			EventAuto_Key = 0x01,
			EventStroke_Key = 0x02,
			EventSpCalib_Key = 0x03,
			EventCharge_Key = 0x04,
			EventDisCharge_Key = 0x05,
			EventPressDown_Key = 0x06,
			EventManual_Key = 0x07,
			EventParamChange_Key = 0x08,
			EventManualDiag_Key = 0x09,

			EventAuto_Hart = 0x0A,
			EventStroke_Hart = 0x0B,
			EventSpCalib_Hart = 0x0C,
			EventSpFabricCalib_Hart = 0x0D,
			EventCharge_Hart = 0x0E,
			EventDisCharge_Hart = 0x0F,
			EventPressDown_Hart = 0x10,
			EventDigitalDriving_Hart = 0x11,
			EventParamChange_Hart = 0x12,
			EventManualDiag_Hart = 0x13,
			EventReset_Hart = 0x14,
			EventFunctionError = 0x15
		}

		/// <summary>
		/// Older numbering, which has no ManualDiag entries. From EventAuto_Hart onward the numbers
		/// are shifted against ApisEventEnum; for example, EventAuto_Hart is 9 here and 0x0A there.
		/// </summary>
		public enum ApisEventEnumOldSoftware
		{
			EventNull = 0,

			EventAuto_Key = 1,
			EventStroke_Key = 2,
			EventSpCalib_Key = 3,
			EventCharge_Key = 4,
			EventDisCharge_Key = 5,
			EventPressDown_Key = 6,
			EventManual_Key = 7,
			EventParamChange_Key = 8,

			EventAuto_Hart = 9,
			EventStroke_Hart = 10,
			EventSpCalib_Hart = 11,
			EventSpFabricCalib_Hart = 12,
			EventCharge_Hart = 13,
			EventDisCharge_Hart = 14,
			EventPressDown_Hart = 15,
			EventDigitalDriving_Hart = 16,
			EventParamChange_Hart = 17,
			EventReset_Hart = 18,
			EventFunctionError = 19
		}

		/// <summary>
		/// One monitoring sample. _MonitoringReadFastCommandExecuted fills PV, SP, time and
		/// DataReady, while PP and PT are only zeroed by DataRecordClear.
		/// </summary>
		public struct DataRecordStruct
		{
			public Single PV;
			public Single SP;
			public Single PP;
			public Single PT;
			public Single time;
			public bool DataReady;
		}

		/// <summary>
		/// Decided from the device model test alone; any device that is not APIS1XX is reported as
		/// Double.
		/// </summary>
		public ActuatorActingType ActuatorType
		{
			get
			{
				if (_device.IsAPIS1XX()) return ActuatorActingType.Single;
				else return ActuatorActingType.Double;
			}
		}

		public byte SoftwareRevision
		{
			get { return _device.SoftwareRevisionLevel; }
		}

		/// <summary>
		/// Set by MonitoringStart from the device reply. _MonitoringReadFastCommandExecuted
		/// multiplies the record index by it, so MonitoringStart must run before MonitoringReadFast
		/// for the times to be right.
		/// </summary>
		public Single DataRecordSamplingTime; // use for plot definition active part
		public UInt16 MonitoringDRNoRecords; // number of measurement records to stream
		public UInt16 MonitoringDRSamplingTime;// single measurement time

		/// <summary>
		/// Holds up to 800 samples. MonitoringReadFast writes whole blocks of 10, so it fills slots
		/// up to the next multiple of 10 above the requested count.
		/// </summary>
		public DataRecordStruct[] DataRecord = new DataRecordStruct[800]; // max monitoring record size, NPLCG Register for curve acc
		/// <summary>
		/// Sixteen entries, matching the length ReadApisEventHistory requires from the device reply
		/// before it copies anything.
		/// </summary>
		public ApisEventEnum[] EventHistory = new ApisEventEnum[16];

		#endregion

		#region ExecuteCommand

		/// <summary>
		/// Shared by MonitoringReadFast and DiagnosticHistory.HistogramsRead. Each read replaces it
		/// with a new source, so cancelling affects only the batch started most recently.
		/// </summary>
		public CancellationTokenSource _tokenSource;

		public FuntionEnum DeviceFuntionStatus;

		/// <summary>
		/// Shared success flag. It is reset before each send and set by the runner's
		/// CommandExecuted event; several methods read it directly right after ExecuteCommand.
		/// </summary>
		private bool CommandStatus;

		/// <summary>
		/// Returns true only if the runner raised CommandExecuted before Execute returned. If the
		/// event is raised later or not at all, the method reports failure, and the flag is then
		/// stale for any method that reads it afterward.
		/// </summary>
		public bool ExecuteCommand(ICommand command)
		{
			CommandStatus = false;

			_singleCommandRunner.Execute(command);

			return CommandStatus;
		}
		void _singleCommandRunner_CommandExecuted(object sender, CommandEventArgs e)
		{
			CommandStatus = true;
		}
		#endregion

		#region InitialApisDataRead

		/// <summary>
		/// Read all data after connect APIS device
		/// </summary>
		public event EventHandler<InitialApisParamReadEventArgs> OnInitialApisParamReadExecuted;

		public class InitialApisParamReadEventArgs : EventArgs
		{
			public IApisParameter parameter;
			public float Progress;
			public InitialApisParamReadEventArgs(IApisParameter parameter, float Progress)
			{
				this.parameter = parameter;
				this.Progress = Progress;
			}
		}
		/// <summary>
		/// Synchronous reading parameters from the device
		/// Reads the parameters of the device and assigns their values to the controller parameter object
		/// </summary>
		/// <param name="parameters"></param>
		public void InitialApisDataRead(IApisParameter[] parameters)
		{
			// After the first parameter this holds the completed percentage. With 4 parameters the
			// events report 25, 50, 75 and 100.
			float Total = 100;
			
			// With an empty array the loop never runs, so no progress event is raised and there is
			// no division by zero.
			int NoParam = parameters.Length;
			int Cnt = 0;

			foreach (IApisParameter p in parameters)
			{
				// Each parameter object sends its own commands through this device, one after
				// another. A parameter's Read result does not stop the loop.
				p.Read(this);

				Cnt++;
				Total = (100f * Cnt) / NoParam;

				if (OnInitialApisParamReadExecuted != null) OnInitialApisParamReadExecuted(this, new InitialApisParamReadEventArgs(p, Total));
			}
		}
		#endregion

		#region ControllerParameters getting, write and reading commands
		/// <summary>
		/// Write PID parameters that are the part of controller parameters stored in IApisParameter class
		/// </summary>
		/// <param name="PID"></param>
		public bool ControllerSettingsWrite(ControllerParameters PID)
		{
			// Sends only command 140 (the PID gains, Kd and Ka); PressA and PressB are not written
			// here.
			return PID.WritePID(this);
		}

		/// <summary>
		/// Read and return class with controller parameters that implement IApisParameter interface
		/// </summary>
		public ControllerParameters ControllerSettingsRead()
		{
			// The parameterless constructor fills defaults first, so any field the device reply
			// does not overwrite keeps those values.
			ControllerParameters cp = new ControllerParameters();

			// ReadPID reads only command 128, so PressA and PressB in the returned object stay 0.
			// Use Read for the full set.
			cp.ReadPID(this);

			return cp;
		}


		/// <summary>
		/// class implementing interface IApisParameter that enables separate writing/reading PressA and PressB parameters
		/// </summary>
		/// <param name="PressA"></param>
		/// <param name="PressB"></param>
		public bool PressABSettingsWrite(Single PressA, Single PressB)
		{
			// A separate object is used so that only command 141 is sent and the PID gains stay
			// untouched.
			PressAB_Parameters PressAB = new PressAB_Parameters();

			PressAB.PressA = PressA;
			PressAB.PressB = PressB;

			return PressAB.Write(this);
		}

		#endregion

		#region APIS: TL_Limits, MonitoringParameters, PressureSensor

		/// <summary>
		/// read travel limits from the device and return TravelLimits class
		/// </summary>
		public TravelLimits TravelLimitsRead()
		{
			TravelLimits tl = new TravelLimits();
			tl.Read(this);
			return tl;
		}

		public bool TravelLimitsWrite(TravelLimits Limits)
		{
			return Limits.Write(this);
		}

		public ReverseParameters ReverseParametersRead()
		{
			ReverseParameters rp = new ReverseParameters();
			rp.Read(this);
			return rp;
		}

		public bool PressureAvaliableRead()
		{
			PressureSensor pressure = new PressureSensor();
			pressure.Read(this);
			// Returns only the enabled flag, so a failed read and a disabled sensor look the same
			// to the caller.
			return pressure.enabled;
		}
		#endregion

		#region DeviceStatus Functions

		public bool CheckIfDeviceIsFree()
		{
			ApisCommand184 Command184 = new ApisCommand184(_device);

			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command184, AppSettings.PrimaryMaster));

			// Status is checked only when the exchange succeeded. On DeviceFree, all local
			// function flags are cleared at once, including any left set by failed or interrupted
			// functions.
			if (CommandStatus && (Command184.DeviceStatus == ApisCommand184.DeviceStatusEnum.DeviceFree))
			{
				DeviceFuntionStatus = FuntionEnum.DeviceFree;
				return true;
			}
			else return false;
		}
		#endregion
		
		#region Process Vriables

		#region instantaneous reading of PV parameter
		public Single ReadPosition()
		{
			Hart.Universal.Commands.Command3 Command3 = new Hart.Universal.Commands.Command3(_device);

			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command3, AppSettings.PrimaryMaster));

			// Returns the reply's primary variable even if the exchange failed.
			return Command3.Pv;
		}
		#endregion

		#region instantaneous reading of all 4 PV parameters
		public struct ProcessVariablesStruct
		{
			public Single PV;
			public Single SP;
			public Single PP;
			public Single TP;
		}

		public ProcessVariablesStruct ReadProcessVariables()
		{
			ProcessVariablesStruct ProcessVariables = new ProcessVariablesStruct();

			Hart.Universal.Commands.Command3 Command3 = new Hart.Universal.Commands.Command3(_device);

			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command3, AppSettings.PrimaryMaster));

			// The mapping does not follow field order: SP comes from the secondary variable, TP
			// from the third, and PP from the fourth.
			ProcessVariables.PV = Command3.Pv;
			ProcessVariables.SP = Command3.Sv;
			ProcessVariables.TP = Command3.Tv;
			ProcessVariables.PP = Command3.Fv;

			return ProcessVariables;
		}
		#endregion

		#endregion

		#region DAC values reading commands

		/// <summary>
		/// single read AbsPosition of current actuator position from the system column
		/// </summary>
		public UInt16 ReadAbsPosition()
		{
			ApisCommand200 Command200 = new ApisCommand200(_device);

			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command200, AppSettings.PrimaryMaster));

			// Side effect: the pressure value from the same reply is kept for later reads of
			// PressureFromReadAbsPositionCommand.
			PressureFromReadAbsPositionCommand = Command200.PPO;

			return Command200.PO;
		}

		/// <summary>
		/// Last value of PressureSensor read from the system column
		/// </summary>
		public Int16 PressureFromReadAbsPositionCommand;

        #endregion

		#region DACs control

		public bool SetFixedPosition(Single position)
		{
			// Differs from AnalogDriving only in the second argument (1 here, 0 there) and in
			// passing the requested position instead of 0.
			ApisCommand79 Command79 = new ApisCommand79(_device, 1, 1, 57, position, 192);

			Hart.Universal.CommandTransactions.HartLongCommandTransaction cmd = new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command79, AppSettings.PrimaryMaster);

			ExecuteCommand(cmd);

			// The DigitalDriving flag is set whether or not the command succeeded; AnalogDriving
			// clears it only on success.
			DeviceFuntionStatus |= FuntionEnum.DigitalDriving;

			return CommandStatus;
		}

		public bool AnalogDriving()
		{
			ApisCommand79 Command79 = new ApisCommand79(_device, 1, 0, 57, 0, 192);

			Hart.Universal.CommandTransactions.HartLongCommandTransaction cmd = new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command79, AppSettings.PrimaryMaster);

			ExecuteCommand(cmd);
			// Clears just the DigitalDriving bit. For example, a status of Up | DigitalDriving (2
			// + 16 = 18) becomes Up (2).
			if (CommandStatus) DeviceFuntionStatus = DeviceFuntionStatus & ~FuntionEnum.DigitalDriving;

			return CommandStatus;
		}

		#region Charge, Disharge
		public bool VentChamber()
		{
			// The flag is set before the command is sent, so it stays set even if sending fails.
			// VentFillChamberExit or a free status from CheckIfDeviceIsFree clears it.
			DeviceFuntionStatus |= FuntionEnum.Down;

			ApisCommand152 Command152 = new ApisCommand152(_device);

			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command152, AppSettings.PrimaryMaster));
		}

		public bool FillChamber()
		{
			// As in VentChamber, the flag is set before the send and does not depend on the
			// result.
			DeviceFuntionStatus |= FuntionEnum.Up;

			ApisCommand154 Command154 = new ApisCommand154(_device);

			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command154, AppSettings.PrimaryMaster));
		}

		public bool VentFillChamberExit()
		{
			ApisCommand155 Command155 = new ApisCommand155(_device);

			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command155, AppSettings.PrimaryMaster));

			// One exit command ends both vent and fill, so both bits are cleared, and only when
			// the device confirmed the command.
			if (CommandStatus)
			{
				DeviceFuntionStatus = DeviceFuntionStatus & ~FuntionEnum.Down;
				DeviceFuntionStatus = DeviceFuntionStatus & ~FuntionEnum.Up;
			}
			return CommandStatus;
		}
		#endregion

		#region Stroke, Auto, Reset

		public bool StartStrokeFunction()
		{
			// Set before sending. StopAutoFunction clears this flag together with Auto and
			// ManualDiagnostics.
			DeviceFuntionStatus |= FuntionEnum.Stroke;

			ApisCommand41 Command41 = new ApisCommand41(_device);

			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command41, AppSettings.PrimaryMaster));
		}

		public bool StartAutoFunction()
		{
			DeviceFuntionStatus |= FuntionEnum.Auto;

			ApisCommand157 Command157 = new ApisCommand157(_device);

			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command157, AppSettings.PrimaryMaster));
		}

		public bool StopAutoFunction()
		{
			ApisCommand156 Command156 = new ApisCommand156(_device);

			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command156, AppSettings.PrimaryMaster));

			if (CommandStatus)
			{
				// Command 156 stops Stroke, Auto and manual diagnostics alike, so all three bits
				// are cleared on success.
				DeviceFuntionStatus = DeviceFuntionStatus & ~FuntionEnum.Stroke;
				DeviceFuntionStatus = DeviceFuntionStatus & ~FuntionEnum.Auto;
				DeviceFuntionStatus = DeviceFuntionStatus & ~FuntionEnum.ManualDiagnostics;
			}

			return CommandStatus;
		}

		public bool ResetFunction()
		{
			// Does not touch DeviceFuntionStatus; CheckIfDeviceIsFree can resynchronise it
			// afterward.
			Hart.Universal.Commands.Command42 Command42 = new Hart.Universal.Commands.Command42(_device);

			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command42, AppSettings.PrimaryMaster));
		}
		#endregion

		#region Pmin, Pmax, PressBias

		/// <summary>
		/// Filled by SetPvMin and SetPvMax from the reply, even when the exchange failed.
		/// </summary>
		public UInt16 POmin;
        public Single PVmin;
        public UInt16 POmax;
        public Single PVmax;

        public bool SetPvMin()
        {
            ApisCommand197 Command197 = new ApisCommand197(_device);

            ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command197, AppSettings.PrimaryMaster));
            
            // The device captures the current point as the minimum, and the reply reports both the
            // raw PO value and the PV value for it.
            POmin = Command197.POmin;
            PVmin = Command197.PVmin; 

            return CommandStatus;
        }

        public bool SetPvMax()
        {
            ApisCommand198 Command198 = new ApisCommand198(_device);

            ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command198, AppSettings.PrimaryMaster));
            
            POmax = Command198.POmax;
            PVmax = Command198.PVmax; 

            return CommandStatus;
        }

        public bool SetPressBiasNow()      
        {
            ApisCommand210 Command210 = new ApisCommand210(_device);

            return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command210, AppSettings.PrimaryMaster));
        }
		#endregion
		#endregion

		#region Step response functions

		/// <summary>
		/// command for step response function
		/// </summary>
		/// <param name="SP"></param>
		public DynamicTest.DynamicTestDataStruct SetPositionReadPVPP(Single SP)
		{
			// Declared without new; each field is assigned below before the struct is returned.
			DynamicTest.DynamicTestDataStruct DynamicTestData;

			DynamicTestData.PV = 0;
			DynamicTestData.SP = SP;
			DynamicTestData.PP = 0;

			DynamicTestData.RevIN = false;
			// The timestamp is taken before the command is sent, so it marks the moment the
			// setpoint was requested, not when the reply arrived.
			DynamicTestData.time = DateTime.Now;

			ApisCommand180 Command180 = new ApisCommand180(_device, SP);

			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command180, AppSettings.PrimaryMaster));

			// PV and PP are copied from the reply whether or not the exchange succeeded, replacing
			// the zeros set above.
			DynamicTestData.PV = Command180.PV100;
			DynamicTestData.PP = Command180.PP100;

			return DynamicTestData;
		}

		#endregion

		#region Online diagnostic

		/// <summary>
		/// Reading online diagnostic data
		/// </summary>
		public ApisCommand211.DiagnosticStatusSignalsStruct OnlineDiagnosticRead()
		{
			// Order matters: command 211 is read first, and its signals are passed into command
			// 212, whose result is returned.
			ApisCommand211 Command211 = new ApisCommand211(_device);
			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command211, AppSettings.PrimaryMaster));

			ApisCommand212 Command212 = new ApisCommand212(_device, Command211.diagnosticStatusSignals);
			ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command212, AppSettings.PrimaryMaster));
			return Command212.diagnosticStatusSignals;
		}


        public bool PvHistogramDataClear()
		{
			ApisCommand204 Command204 = new ApisCommand204(_device);
			
			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command204, AppSettings.PrimaryMaster));
		}

		/// <summary>
		/// Each public Diag...Clear wrapper below differs only in the data type it selects.
		/// </summary>
		private bool DiagnosticDataClear(ApisCommand213.DiagnosticDataType diagnosticDataType)
		{
			ApisCommand213 Command213 = new ApisCommand213(_device, diagnosticDataType);
            
            return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command213, AppSettings.PrimaryMaster));
		}

		public bool DiagHartErrorRateClear()
		{ return DiagnosticDataClear(ApisCommand213.DiagnosticDataType.HartErrorRate); }

		public bool DiagHartAnswareDelayAndByteGapClear()
		{ return DiagnosticDataClear(ApisCommand213.DiagnosticDataType.HartAnswareDelayAndByteGap); }

		public bool DiagManualResetSignalsClear()
		{ return DiagnosticDataClear(ApisCommand213.DiagnosticDataType.ManualResetSignals); }

		public bool DiagMainSpeedResultsClear()
		{ return DiagnosticDataClear(ApisCommand213.DiagnosticDataType.MainSpeedResult); }

		public bool ManualDiagnosticsStart()
		{
			// Set before sending, whatever the result. StopAutoFunction clears it.
			DeviceFuntionStatus |= FuntionEnum.ManualDiagnostics;

			ApisCommand215 Command215 = new ApisCommand215(_device);

			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command215, AppSettings.PrimaryMaster));
		}


		public ApisCommand216.ForcedDiagnosticStatusEnum ManualDiagnosticsRead()
		{
			ApisCommand216 Command216 = new ApisCommand216(_device);
			if (!ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command216, AppSettings.PrimaryMaster)))
				return (ApisCommand216.ForcedDiagnosticStatusEnum)byte.MaxValue;
			return Command216.ForcedDiagnosticStatus;
		}
		#endregion

		#region Diagnostic history

		/// <summary>
		/// Reads the PV and TP histograms plus temperature and cycle data as one batch of six
		/// commands, and fills the public fields as each reply arrives.
		/// </summary>
		public class DiagnosticHistory
		{
			public Single PV_HistWorkTime;
			public Single TotalWorkTime;
			public Int32 CycleCounter;
			public Single MinimumTemperature;
			public Single MaximumTemperature;

			/// <summary>
			/// Filled from two 10-element parts (offsets 0 and 10); HistogramTP is filled from
			/// three parts (offsets 0, 10 and 20).
			/// </summary>
			public int[] HistogramPV = new int[20];
			public int[] HistogramTP = new int[30];

			/// <summary>
			/// Kept as fields so that each completion handler can read the reply of the command at
			/// its own index.
			/// </summary>
			private Hart.Universal.HartCommand[] HistogramReadCommands = new Hart.Universal.HartCommand[6];
			private ApisDevice _apis;

			public DiagnosticHistory(ApisDevice apis)
			{
				_apis = apis;
			}

			public event EventHandler<DataPartReadEventArgs> OnHistogramPartReady;
			public event EventHandler OnHistogramFullReady;

			public void HistogramsRead()
			{
				// Indexes 0 to 5 must match the HRCn_EXE handler attached to the transaction with
				// the same index.
				HistogramReadCommands[0] = new ApisCommand201(_apis._device, (byte)ApisCommand201.HistogramType.HistogramPV1);
				HistogramReadCommands[1] = new ApisCommand201(_apis._device, (byte)ApisCommand201.HistogramType.HistogramPV2);
				HistogramReadCommands[2] = new ApisCommand202(_apis._device, (byte)ApisCommand202.HistogramType.HistogramTP1);
				HistogramReadCommands[3] = new ApisCommand202(_apis._device, (byte)ApisCommand202.HistogramType.HistogramTP2);
				HistogramReadCommands[4] = new ApisCommand202(_apis._device, (byte)ApisCommand202.HistogramType.HistogramTP3);
				HistogramReadCommands[5] = new ApisCommand203(_apis._device);

				Hart.CommandTransaction.ICommand[] h = new Hart.CommandTransaction.ICommand[6];

				for (int i = 0; i < h.Length; i++)
					h[i] = new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_apis._modem, HistogramReadCommands[i], AppSettings.PrimaryMaster);

				((Hart.Universal.CommandTransactions.HartLongCommandTransaction)h[0]).CommandExecuted += HRC0_EXE;
				((Hart.Universal.CommandTransactions.HartLongCommandTransaction)h[1]).CommandExecuted += HRC1_EXE;
				((Hart.Universal.CommandTransactions.HartLongCommandTransaction)h[2]).CommandExecuted += HRC2_EXE;
				((Hart.Universal.CommandTransactions.HartLongCommandTransaction)h[3]).CommandExecuted += HRC3_EXE;
				((Hart.Universal.CommandTransactions.HartLongCommandTransaction)h[4]).CommandExecuted += HRC4_EXE;
				((Hart.Universal.CommandTransactions.HartLongCommandTransaction)h[5]).CommandExecuted += HRC5_EXE;

				// Replaces the parent's shared token source; HRC5_EXE cancels it once the last
				// reply is processed.
				_apis._tokenSource = new CancellationTokenSource();

				_apis._commandsRunner.Execute(h, _apis._tokenSource.Token);
			}

			private void HRC0_EXE(object sender, EventArgs e)
			{
				(HistogramReadCommands[0] as ApisCommand201).HistogramData.CopyTo(HistogramPV, 0);

				// The progress values 20, 40, 60, 80, 90 and 100 are fixed per command, so they
				// are correct only if the six commands complete in array order.
				if (OnHistogramPartReady != null) OnHistogramPartReady(sender, new DataPartReadEventArgs(20));
			}

			private void HRC1_EXE(object sender, EventArgs e)
			{
				(HistogramReadCommands[1] as ApisCommand201).HistogramData.CopyTo(HistogramPV, 10);

				if (OnHistogramPartReady != null) OnHistogramPartReady(sender, new DataPartReadEventArgs(40));
			}

			private void HRC2_EXE(object sender, EventArgs e)
			{
				(HistogramReadCommands[2] as ApisCommand202).HistogramData.CopyTo(HistogramTP, 0);

				if (OnHistogramPartReady != null) OnHistogramPartReady(sender, new DataPartReadEventArgs(60));
			}

			private void HRC3_EXE(object sender, EventArgs e)
			{
				(HistogramReadCommands[3] as ApisCommand202).HistogramData.CopyTo(HistogramTP, 10);

				if (OnHistogramPartReady != null) OnHistogramPartReady(sender, new DataPartReadEventArgs(80));
			}

			private void HRC4_EXE(object sender, EventArgs e)
			{
				(HistogramReadCommands[4] as ApisCommand202).HistogramData.CopyTo(HistogramTP, 20);

				if (OnHistogramPartReady != null) OnHistogramPartReady(sender, new DataPartReadEventArgs(90));
			}

			private void HRC5_EXE(object sender, EventArgs e)
			{
				// The last command in the batch. Its reply supplies temperatures and the cycle
				// count, and the work times are computed from the histograms copied by the earlier
				// handlers.
				ApisCommand203 Command203 = (HistogramReadCommands[5] as ApisCommand203);

				MinimumTemperature = Command203.MinimumTemperature;
				MaximumTemperature = Command203.MaximumTemperature;
				CycleCounter = Command203.CycleCounter;

				double s = 0;

				for (int i = 0; i < 20; i++)
				{
					s += HistogramPV[i];
				}

				// The sum of all 20 PV bins divided by 3600. For example, bins totalling 7200 give
				// 2.
				PV_HistWorkTime = (Single)(s / 3600.0);

				s = 0;

				for (int i = 0; i < 30; i++)
				{
					s += HistogramTP[i];
				}

				// Computed the same way over the 30 TP bins.
				TotalWorkTime = (Single)(s / 3600.0);

				// The batch is complete, so the token is cancelled before the completion events
				// are raised.
				_apis._tokenSource.Cancel();

				if (OnHistogramPartReady != null) OnHistogramPartReady(sender, new DataPartReadEventArgs(100));
				if (OnHistogramFullReady != null) OnHistogramFullReady(sender, new EventArgs());
			}
		}

		#endregion

		#region monitoring

		/// <summary>
		/// Number of 10-record blocks in the current monitoring read.
		/// </summary>
		private int CommandsNo;
		/// <summary>
		/// Index of the next block to copy. It reaches CommandsNo only after the last block, and
		/// _commandsRunner_End relies on that to detect cancellation.
		/// </summary>
		private int CurrentCommandCounter;
		/// <summary>
		/// Kept so that the completion handler can read each block's reply by
		/// CurrentCommandCounter.
		/// </summary>
		private ApisCommand193[] MonitoringReadCommands;

		public void DataRecordClear()
		{
			// The time field is not reset here; it is overwritten when each sample arrives.
			for (int i = 0; i < DataRecord.Length; i++)
			{
				DataRecord[i].PV = 0;
				DataRecord[i].SP = 0;
				DataRecord[i].PP = 0;
				DataRecord[i].PT = 0;

				DataRecord[i].DataReady = false;
			}
		}

		public bool MonitoringStart(UInt16 DRNoRecords, UInt16 DRSamplingTime, bool ProgressView)
		{
			ApisCommand181 Command181 = new ApisCommand181(_device, DRNoRecords, DRSamplingTime);

			// With ProgressView true no command is sent, and the method returns whatever
			// CommandStatus the previous command left.
			if (!ProgressView)
			{
				ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command181, AppSettings.PrimaryMaster));

				// Stored for use by _MonitoringReadFastCommandExecuted when it computes sample
				// times.
				DataRecordSamplingTime = Command181.DataRecordSamplingTime;
			}

			return CommandStatus;
		}

		public void MonitoringReadFast(UInt16 DRNoRecords, UInt16 DRSamplingTime, bool ProgressView)
		{

			MonitoringDRSamplingTime = DRSamplingTime;
			MonitoringDRNoRecords = DRNoRecords;
			DataRecordClear();

			// One command reads 10 records. For example, 95 records give 10 commands starting at
			// offsets 0, 10, ..., 90.
			CommandsNo = (int)Math.Ceiling(DRNoRecords / 10.0);

			Hart.CommandTransaction.ICommand[] commands = new Hart.CommandTransaction.ICommand[CommandsNo];
			MonitoringReadCommands = new ApisCommand193[CommandsNo];

			for (int i = 0; i < CommandsNo; i++)
			{
				// The start offset is cast to UInt16, and each command asks for the block
				// beginning at that record.
				MonitoringReadCommands[i] = new ApisCommand193(_device, (UInt16)(i * 10));
				commands[i] = new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, MonitoringReadCommands[i], AppSettings.PrimaryMaster);
			}

			// With ProgressView true the commands are built but never sent, and no handlers are
			// attached.
			if (!ProgressView)
			{
				// Reset before attaching the handler, because the handler indexes
				// MonitoringReadCommands with this counter.
				CurrentCommandCounter = 0;

				_tokenSource = new CancellationTokenSource();

				// Attached for this read only. Both handlers are removed in _commandsRunner_End,
				// and CommandExecuted is also removed after the last block or in
				// MonitoringReadCancel.
				_commandsRunner.CommandExecuted += _MonitoringReadFastCommandExecuted;
				_commandsRunner.End += _commandsRunner_End;

				_commandsRunner.Execute(commands, _tokenSource.Token);
			}
		}

		/// <summary>
		/// Reports cancellation only when the runner ended before the last block was processed,
		/// i.e. the counter never reached CommandsNo.
		/// </summary>
		void _commandsRunner_End(object sender, ExecuteEventArgs e)
		{
			_commandsRunner.End -= _commandsRunner_End;
			_commandsRunner.CommandExecuted -= _MonitoringReadFastCommandExecuted;
			
			if (CurrentCommandCounter < CommandsNo)
				if (OnDataRecordReadCanceled != null) OnDataRecordReadCanceled(this, new EventArgs());
		}

		public void MonitoringReadCancel()
		{
			// The null-conditional avoids a NullReferenceException when no batch has started yet.
			_tokenSource?.Cancel();
			// Only the data handler is removed here; _commandsRunner_End stays attached and
			// detaches itself when it runs.
			_commandsRunner.CommandExecuted -= _MonitoringReadFastCommandExecuted;
		}

		/// <summary>
		/// The block is chosen by CurrentCommandCounter, not by sender, so replies must arrive in
		/// the order the commands were queued.
		/// </summary>
		private void _MonitoringReadFastCommandExecuted(object sender, CommandEventArgs e)
		{
			UInt16 j;
			// The start slot in DataRecord. For example, block 3 writes slots 30 to 39.
			int i0 = CurrentCommandCounter * 10;

			j = (UInt16)i0;

			ApisCommand193 command193 = MonitoringReadCommands[CurrentCommandCounter];

			for (int i = 0; i < 10; i++)
			{
				DataRecord[j].PV = command193.DataRecord[i].PV;
				DataRecord[j].SP = command193.DataRecord[i].SP;

				DataRecord[j].DataReady = true;
				// The time is the record index multiplied by the sampling time from
				// MonitoringStart. For example, with a sampling time of 0.5, slot 30 gets 15.
				DataRecord[j].time = (j) * DataRecordSamplingTime;
				j++;
			}

			// On the last block the counter is advanced as well. The token is cancelled and the
			// handler detached before the full-ready event fires.
			if (CurrentCommandCounter == CommandsNo - 1)
			{
				CurrentCommandCounter++;
				_tokenSource.Cancel();

				_commandsRunner.CommandExecuted -= _MonitoringReadFastCommandExecuted;

				if (OnDataRecordFullReady != null) OnDataRecordFullReady(sender, new EventArgs());
			}
			else
			{
				CurrentCommandCounter++;
			}

			// For example, with CommandsNo 10 the third block reports 30. After the last block the
			// counter is 10, so 100 is reported, after the full-ready event.
			float c = (100f * CurrentCommandCounter) / CommandsNo;
			if (OnDataRecordPartReady != null) OnDataRecordPartReady(sender, new DataPartReadEventArgs(c));
		}


		/// <summary>
		/// Progress carries a percentage from 0 to 100.
		/// </summary>
		public class DataPartReadEventArgs : EventArgs
		{
			public Single Progress;
			public DataPartReadEventArgs(Single Progress)
			{ this.Progress = Progress; }
		}

		public event EventHandler<DataPartReadEventArgs> OnDataRecordPartReady;
		public event EventHandler OnDataRecordFullReady;

		public event EventHandler OnDataRecordReadCanceled;
		#endregion

		#region Event history

		/// <summary>
		/// For revisions below 30 the old value's name is passed to EnumExtensions.Parse against
		/// ApisEventEnum. For example, byte 9 gives EventAuto_Hart, which is 0x0A in the current
		/// enum. Newer devices' bytes are cast directly.
		/// </summary>
		public ApisEventEnum GetApisEventFromByte(byte EventByte)
		{
			if (SoftwareRevision < 30)
				return (ApisEventEnum)Hart.Universal.Extensions.EnumExtensions.Parse(typeof(ApisEventEnum), ((ApisEventEnumOldSoftware)EventByte).ToString(), false, null);
			else
				return (ApisEventEnum)EventByte;
		}

		public EventSourceEnum GetEventSource(ApisEventEnum Event)
		{
			// The source is decided from the member name, so EventNull, EventFunctionError and any
			// value without a named member fall to System.
			if (Event.ToString().Contains("_Key")) return EventSourceEnum.Key;
			else if (Event.ToString().Contains("_Hart")) return EventSourceEnum.Hart;
			else return EventSourceEnum.System;
		}

		public struct ApisEventStruct
		{
			public string No;
			public string EventName;
			public string EventSource;
		}

		/// <summary>
		/// Builds display texts from localized resources; No is left empty here, and
		/// GetApisEventList numbers the entries.
		/// </summary>
		public ApisEventStruct ApisEvent(ApisEventEnum Event)
		{
			ApisEventStruct ApisEventData = new ApisEventStruct();

			ApisEventData.No = "";
			ApisEventData.EventName = "";
			ApisEventData.EventSource = "";

			// The source is filled even for EventNull, which gets the system text with an empty
			// event name.
			switch (GetEventSource(Event))
			{
				case EventSourceEnum.Key:
					ApisEventData.EventSource = AppResources.keyboard;
					break;

				case EventSourceEnum.Hart:
					ApisEventData.EventSource = AppResources.hart;
					break;

				case EventSourceEnum.System:
					ApisEventData.EventSource = AppResources.system;
					break;
			}

			switch (Event)
			{
				case ApisEventEnum.EventNull:
					ApisEventData.EventName = "";
					break;

				case ApisEventEnum.EventAuto_Key:
					ApisEventData.EventName = AppResources.Autotuning;
					break;

				case ApisEventEnum.EventStroke_Key:
					ApisEventData.EventName = AppResources.StrokeNormalization;
					break;

				case ApisEventEnum.EventSpCalib_Key:
					ApisEventData.EventName = AppResources.SpCalibFunction;
					break;

				case ApisEventEnum.EventCharge_Key:
					ApisEventData.EventName = AppResources.ActuatorUp;
					break;

				case ApisEventEnum.EventDisCharge_Key:
					ApisEventData.EventName = AppResources.ActuatorDown;
					break;

				case ApisEventEnum.EventPressDown_Key:
					ApisEventData.EventName = AppResources.PressDownFunction;
					break;

				case ApisEventEnum.EventManual_Key:
					ApisEventData.EventName = AppResources.Manual_driving;
					break;

				case ApisEventEnum.EventParamChange_Key:
					ApisEventData.EventName = AppResources.ParamChange;
					break;

				case ApisEventEnum.EventAuto_Hart:
					ApisEventData.EventName = AppResources.Autotuning;
					break;

				case ApisEventEnum.EventStroke_Hart:
					ApisEventData.EventName = AppResources.StrokeNormalization;
					break;

				case ApisEventEnum.EventSpCalib_Hart:
					ApisEventData.EventName = AppResources.SpCalibFunction;
					break;

				case ApisEventEnum.EventSpFabricCalib_Hart:
					ApisEventData.EventName = AppResources.SpFabricCalib;
					break;

				case ApisEventEnum.EventCharge_Hart:
					ApisEventData.EventName = AppResources.ActuatorUp;
					break;

				case ApisEventEnum.EventDisCharge_Hart:
					ApisEventData.EventName = AppResources.ActuatorDown;
					break;

				case ApisEventEnum.EventPressDown_Hart:
					ApisEventData.EventName = AppResources.PressDownFunction;
					break;

				case ApisEventEnum.EventDigitalDriving_Hart:
					ApisEventData.EventName = AppResources.DigitalDriving;
					break;

				case ApisEventEnum.EventParamChange_Hart:
					ApisEventData.EventName = AppResources.ParamChange;
					break;

				case ApisEventEnum.EventReset_Hart:
					ApisEventData.EventName = AppResources.HardwareReset;
					break;

				case ApisEventEnum.EventFunctionError:
					ApisEventData.EventName = AppResources.FunctionError;
					break;

				case ApisEventEnum.EventManualDiag_Key:
					ApisEventData.EventName = AppResources.ManualDiagFunction;
					break;

				case ApisEventEnum.EventManualDiag_Hart:
					ApisEventData.EventName = AppResources.ManualDiagFunction;
					break;

				// Any value with no case above, such as an undefined byte on a newer device, is
				// shown as Undefined.
				default:
					ApisEventData.EventName = AppResources.Undefined;
					break;
			}

			return ApisEventData;
		}

		public bool ReadApisEventHistory()
		{
			bool CommunicationStatus;

			ApisCommand205 Command205 = new ApisCommand205(_device);

			CommunicationStatus = ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command205, AppSettings.PrimaryMaster));

			// A reply of any other length leaves EventHistory unchanged and returns false, even if
			// the exchange itself succeeded.
			if (Command205.EventData.Length == 16)
			{
				for (int i = 0; i < 16; i++)
					this.EventHistory[i] = this.GetApisEventFromByte(Command205.EventData[i]);

				return CommunicationStatus;
			}

			return false;
		}

		public bool ClearApisEventHistory()
		{
			ApisCommand206 Command206 = new ApisCommand206(_device);

			return ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(_modem, Command206, AppSettings.PrimaryMaster));
		}

		public List<ApisEventStruct> GetApisEventList()
		{
			List<ApisEventStruct> list = new List<ApisEventStruct>();

			ApisEventStruct ApisEventData = new ApisEventStruct();

			int n = 1;

			// Walks from index 15 down to 0 and skips EventNull, numbering from 1. For example, if
			// only entries 10 and 3 are set, entry 10 becomes No "1" and entry 3 becomes "2".
			for (int i = 15; i >= 0; i--)
			{
				if (EventHistory[i] != ApisEventEnum.EventNull)
				{
					// ApisEvent returns a fresh struct, so the variable reused across iterations
					// does not carry over values from the previous entry.
					ApisEventData = ApisEvent(EventHistory[i]);
					ApisEventData.No = n.ToString();

					list.Add(ApisEventData);

					n++;
				}
			}

			return list;
		}
		#endregion

		#region Controller parameters

		/// <summary>
		/// Class that stores PID parameters with standard values, and the Read() and Write() methods, 
		/// which synchronously read and write the parameters values in the device.
		/// </summary>
		public class ControllerParameters : IApisParameter
		{
			/// <summary>
			/// Kp, Ti, Td and Tf are set by Default and LowSensitivity. Kd and Ka stay 0 unless
			/// ReadPID fills them, and WritePID always sends all six.
			/// </summary>
			public Single Kp;
			public Single Ti;
			public Single Td;
			public Single Tf;
			public Single Kd;
			public Single Ka;

			public Single PressA;
			public Single PressB;

			/// <summary>
			/// Not read or written by any method here.
			/// </summary>
			public Single TfGhost;

			public void Default()
			{
				this.Kp = 5;
				this.Ti = 20;
				this.Td = 0.1f;
				this.Tf = 0.1f;
			}

			public ControllerParameters()
			{
				this.Default();
			}

			public ControllerParameters(string Sensitivity)
			{
				// The comparison is exact and case-sensitive; any other text, including null,
				// gives Default.
				if (Sensitivity == "Low")
					this.LowSensitivity();
				else
					this.Default();
			}
			/// <summary>
			/// Kd, Ka, PressA and PressB stay 0, and Write would send those zeros to the device.
			/// </summary>
			public ControllerParameters(Single Kp, Single Ti, Single Td, Single Tf)
			{
				this.Kp = Kp;
				this.Ti = Ti;
				this.Td = Td;
				this.Tf = Tf;
			}

			public void LowSensitivity()
			{
				this.Kp = 0.5f;
				this.Ti = 20;
				this.Td = 0.05f;
				this.Tf = 0.1f;
			}

			public bool NonstableGainAchieved;
            public bool OvershootTiAchieved;
            public int TuningStepsNo;
            
			public bool ReadPID(ApisDevice apis)
			{
				ApisCommand128 Command128 = new ApisCommand128(apis._device);
				bool result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command128, AppSettings.PrimaryMaster));

				// The reply values are copied even when result is false.
				Kp = Command128.Kp;
				Ti = Command128.Ti;
				Td = Command128.Td;
				Tf = Command128.Tf;
				Kd = Command128.Kd;
				Ka = Command128.Ka;

				return result;
			}

			public bool Read(ApisDevice apis)
			{
				// Command 129 is sent only after the PID read succeeds, so on failure PressA and
				// PressB keep their previous values.
				if (ReadPID(apis))
				{
					ApisCommand129 Command129 = new ApisCommand129(apis._device);
					bool result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command129, AppSettings.PrimaryMaster));

					PressA = Command129.PressA;
					PressB = Command129.PressB;

					return result;
				}
				else
					return false;
			}

			public bool WritePID(ApisDevice apis)
			{
				ApisCommand140 Command140 = new ApisCommand140(apis._device, Kp, Ti, Td, Tf, Kd, Ka);

				return apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command140, AppSettings.PrimaryMaster));
			}

			public bool Write(ApisDevice apis)
			{
				// The pressure write (command 141) is sent only if the PID write succeeded; the
				// result is that of the second write.
				if (WritePID(apis))
				{
					ApisCommand141 Command141 = new ApisCommand141(apis._device, PressA, PressB);

					return apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command141, AppSettings.PrimaryMaster));
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Class that implement IApisParameter interface and enables separate writing/reading PressA and PressB parameters
		/// </summary>
		public class PressAB_Parameters : IApisParameter
		{
			public Single PressA;
			public Single PressB;

			/// <summary>
			/// Holds only the latest exchange result; callers use the return value.
			/// </summary>
			bool result;

			public bool Read(ApisDevice apis)
			{
				ApisCommand129 Command129 = new ApisCommand129(apis._device);
				result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command129, AppSettings.PrimaryMaster));
				PressA = Command129.PressA;
				PressB = Command129.PressB;
				return result;
			}

			public bool Write(ApisDevice apis)
			{
				ApisCommand141 Command141 = new ApisCommand141(apis._device, PressA, PressB);
				result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command141, AppSettings.PrimaryMaster));
				return result;
			}
		}
		#endregion

		#region Travel limits

		/// <summary>
		/// Class of travel limits parameters with read/write methods to be used by APIS monitorong page translated to TL_Limits parameters. 
		///  This class is an instance of the PVLOxIApisParameter class which consist the TL_Limits parameters
		/// </summary>
		public class TravelLimits : IApisParameter
		{
			public Single PvLo;
			public Single PvHi;

			bool result;

			public bool Read(ApisDevice apis)
			{
				ApisCommand145 Command145 = new ApisCommand145(apis._device);
				result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command145, AppSettings.PrimaryMaster));
				// The limits are copied even when result is false.
				PvLo = Command145.PvLo;
				PvHi = Command145.PvHi;
				return result;
			}

			public bool Write(ApisDevice apis)
			{
				ApisCommand144 Command144 = new ApisCommand144(apis._device, PvLo, PvHi);
				result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command144, AppSettings.PrimaryMaster));
				return result;
			}
		}
		#endregion

		#region Reverse parameters

		/// <summary>
		/// Class of reverse parameters with read/write methods
		/// </summary>
		public class ReverseParameters : IApisParameter
		{
			public bool RevIN;
			public bool RevOUT;

			bool result;

			public bool Read(ApisDevice apis)
			{
				ApisCommand131 Command131 = new ApisCommand131(apis._device);
				result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command131, AppSettings.PrimaryMaster));
				// Both flags are copied even when result is false.
				RevIN = Command131.RevIN;
				RevOUT = Command131.RevOUT;
				return result;
			}

			public bool Write(ApisDevice apis)
			{
				ApisCommand143 Command143 = new ApisCommand143(apis._device, RevIN, RevOUT);
				result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command143, AppSettings.PrimaryMaster));
				return result;
			}
		}

		#endregion

		#region PressureSensor

		/// <summary>
		/// Pressure sensor is enable
		/// </summary>
		public class PressureSensor : IApisParameter
		{
			public bool enabled;

			bool result;

			public bool Read(ApisDevice apis)
			{
				ApisCommand151 Command151 = new ApisCommand151(apis._device);
				result = apis.ExecuteCommand(new Hart.Universal.CommandTransactions.HartLongCommandTransaction(apis._modem, Command151, AppSettings.PrimaryMaster));
				enabled = Command151.PressureSensor;
				return result;
			}

			public bool Write(ApisDevice apis)
			{
				// The sensor state is read-only here, so Write always throws. Code that writes a
				// list of IApisParameter objects must skip this one.
				throw new Exception(AppResources.ReadOnlyParameter);
			}
		}
		#endregion
	}
}
