/*
 * Turns device diagnostic data into display rows, each carrying a test name, a result level,
 * localized result text, a tip and a row number, with every text taken from AppResources. Each of
 * the three constructors fills one group of fields, and each group feeds one report. Command 211
 * signals feed the per-test list. A command 216 forced-diagnostic status feeds a single row. Work
 * counters feed a five-row work data list. GetApisDiagInfoList walks the test enumeration, drops
 * tests that CheckIfTestIsActive rejects, and asks GetApisDiagInfo to build each remaining row.
 */
using Hart.TalbeRa.Commands;
using System.Collections.Generic;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    /// <summary>
    /// Holds one group of device data per instance and turns it into rows on request; no method
    /// changes the stored fields after construction.
    /// </summary>
    public class ApisDiagInfo
    {
        /// <summary>
        /// Set only by the first constructor and read by GetApisDiagInfo, CheckIfTestIsActive and
        /// GetApisDiagInfoList; on instances built by the other constructors it keeps its default
        /// value.
        /// </summary>
        ApisCommand211.DiagnosticStatusSignalsStruct diagnosticStatusSignals;
        /// <summary>
        /// Set only by the second constructor and read only by GetApisForcedDiagInfo to choose the
        /// single forced-diagnostic row.
        /// </summary>
        ApisCommand216.ForcedDiagnosticStatusEnum ForcedDiagnosticStatus;

        /// <summary>
        /// Work time, shown by GetApisDiagnosticWorkDataList with one decimal and an " h" suffix;
        /// this and the next four fields are filled only by the third constructor.
        /// </summary>
        float workTime;
        float PV_HistWorkTime;
        /// <summary>
        /// Compared against 500000 in the work data list; stored as int, so it is shown without
        /// decimals.
        /// </summary>
        int cycleCounter;
        /// <summary>
        /// Lowest and highest recorded temperatures, compared against -40 and 85 and shown with one
        /// decimal and " °C".
        /// </summary>
        float minimumTemperature;
        float maximumTemperature;

        /// <summary>
        /// Builds an instance for the per-test diagnostic list; the forced status and work fields
        /// stay at their defaults.
        /// </summary>
        public ApisDiagInfo(ApisCommand211.DiagnosticStatusSignalsStruct DiagnosticStatusSignals)
        {
            diagnosticStatusSignals = DiagnosticStatusSignals;
        }

        /// <summary>
        /// Builds an instance for GetApisForcedDiagInfo only; the signals and work fields stay at
        /// their defaults.
        /// </summary>
        public ApisDiagInfo(ApisCommand216.ForcedDiagnosticStatusEnum ForcedDiagnosticStatus)
        {
            // The parameter has the same name as the field, so this. is needed; without it the
            // parameter would be assigned to itself and the field would stay at its default.
            this.ForcedDiagnosticStatus = ForcedDiagnosticStatus;
        }

        /// <summary>
        /// Builds an instance for GetApisDiagnosticWorkDataList only; the signals and forced status
        /// stay at their defaults.
        /// </summary>
        public ApisDiagInfo(float WorkTime, float PV_HistWorkTime, int CycleCounter, float MinimumTemperature, float MaximumTemperature)
        {
            workTime = WorkTime;
            // Same shadowing as in the second constructor: the parameter PV_HistWorkTime hides the
            // field, so only this.PV_HistWorkTime reaches the field.
            this.PV_HistWorkTime = PV_HistWorkTime;
            cycleCounter = CycleCounter;
            minimumTemperature = MinimumTemperature;
            maximumTemperature = MaximumTemperature;
        }

        /// <summary>
        /// Maps one raw flag onto the row passed by reference. A raised flag becomes Error or
        /// Warning according to FalseResultValue, and a cleared flag becomes Ok. The localized
        /// result text is then chosen from that level. The ref parameter makes the writes land on
        /// the caller's variable, which GetApisDiagInfo then returns.
        /// </summary>
        public void DiagInfoResultToString(bool ErrorResult, DiagnosticFalseResultValue FalseResultValue, ref ApisDiagInfoDataStruct apisDiagInfo)
        {
            if (ErrorResult)
            {
                // FalseResultValue only chooses how severe a raised flag is; it has no effect when
                // the flag is cleared.
                if (FalseResultValue == DiagnosticFalseResultValue.Error)
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                else
                    apisDiagInfo.result = DiagnosticStatusEnum.Warning;
            }
            else
            {
                // only Green with no error
                apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                // This overwrites any tip the caller set before the call. Callers therefore set
                // the test-specific tip first, and it survives only when the flag is raised. For
                // example, an ADC flag that is false ends with NoTips, not ADC_Tips.
                apisDiagInfo.Tips = AppResources.NoTips;
            }

            // Runs after result is settled in both branches, so TestResult always matches result.
            // Example: a raised flag with Warning severity gives result Warning and then
            // DiagInfoWarning as text.
            switch (apisDiagInfo.result)
            {
                case DiagnosticStatusEnum.Error:
                    apisDiagInfo.TestResult = AppResources.DiagInfoError;
                    break;

                case DiagnosticStatusEnum.Warning:
                    apisDiagInfo.TestResult = AppResources.DiagInfoWarning;
                    break;

                case DiagnosticStatusEnum.Ok:
                    apisDiagInfo.TestResult = AppResources.DiagInfoOk;
                    break;
            }
        }

        /// <summary>
        /// Builds the row for one test from the command 211 signals. Most tests set the name and
        /// tip and hand a single flag to DiagInfoResultToString. Temperature and hysteresis decide
        /// the level inline. The HART and loop-timing tests show a measured number and compare it
        /// with a fixed limit. APIS2XX only picks between tip variants; it does not change any
        /// level. The row number No is left for the caller to fill.
        /// </summary>
        public ApisDiagInfoDataStruct GetApisDiagInfo(TestListEnum TestNumber, bool APIS2XX)
        {
            // These defaults stand whenever a case writes nothing else. An enum value with no case
            // keeps an empty TestResult, NoTips and a default result, and gets the Undefined name.
            ApisDiagInfoDataStruct apisDiagInfo = new ApisDiagInfoDataStruct();
            apisDiagInfo.TestName = "";
            apisDiagInfo.TestResult = "";
            apisDiagInfo.Tips = AppResources.NoTips;

            switch (TestNumber)
            {
                case TestListEnum.PV_ADC_status:
                    apisDiagInfo.TestName = AppResources.PV_ADC_status;
                    apisDiagInfo.Tips = AppResources.ADC_Tips;
                    // For these hardware and calibration flags a raised flag means Error, not
                    // Warning.
                    DiagInfoResultToString(diagnosticStatusSignals.PV_ADC_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.PV_SAMPLE_status:
                    apisDiagInfo.TestName = AppResources.PV_SAMPLE_status;
                    apisDiagInfo.Tips = AppResources.PV_Sample_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.PV_SAMPLE_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.SP_ADC_status:
                    apisDiagInfo.TestName = AppResources.SP_ADC_status;
                    apisDiagInfo.Tips = AppResources.ADC_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.SP_ADC_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.SP_SAMPLE_status:
                    apisDiagInfo.TestName = AppResources.SP_SAMPLE_status;
                    apisDiagInfo.Tips = AppResources.SP_Sample_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.SP_SAMPLE_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.SP_FabricCalib_status:
                    apisDiagInfo.TestName = AppResources.SP_FabricCalib_status;
                    apisDiagInfo.Tips = AppResources.SP_FabricCalib_tips;
                    DiagInfoResultToString(diagnosticStatusSignals.SP_FABRIC_CALIB_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.PP_ADC_status:
                    apisDiagInfo.TestName = AppResources.PP_ADC_status;
                    apisDiagInfo.Tips = AppResources.ADC_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.PP_ADC_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.PP_SAMPLE_status:
                    apisDiagInfo.TestName = AppResources.PP_SAMPLE_status;
                    apisDiagInfo.Tips = AppResources.PP_Sample_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.PP_SAMPLE_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.PP_FabricCalib_status:
                    apisDiagInfo.TestName = AppResources.PP_FabricCalib_status;
                    apisDiagInfo.Tips = AppResources.PP_FabricCalib_tips;
                    DiagInfoResultToString(diagnosticStatusSignals.PP_FABRIC_CALIB_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.TP_ADC_status:
                    apisDiagInfo.TestName = AppResources.TP_ADC_status;
                    apisDiagInfo.Tips = AppResources.ADC_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.TP_ADC_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.TP_SAMPLE_status:
                    apisDiagInfo.TestName = AppResources.TP_SAMPLE_status;
                    apisDiagInfo.Tips = AppResources.TP_Sample_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.TP_SAMPLE_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.TEMPERATURE_status:
                    apisDiagInfo.TestName = AppResources.TEMPERATURE_status;

                    // Overheating is checked first, so when both flags are raised the row shows
                    // the overheating tip. The Ok branch sets no tip and keeps the NoTips default.
                    if (diagnosticStatusSignals.OVERHEATING == true)
                    {
                        apisDiagInfo.TestResult = AppResources.DiagInfoWarning;
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                        apisDiagInfo.Tips = AppResources.Overheating_Tips;
                    }
                    else if (diagnosticStatusSignals.UNDERHEATING == true)
                    {
                        apisDiagInfo.TestResult = AppResources.DiagInfoWarning;
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                        apisDiagInfo.Tips = AppResources.Underheating_Tips;
                    }
                    else
                    {
                        apisDiagInfo.TestResult = AppResources.DiagInfoOk;
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    }
                    break;

                case TestListEnum.MEMORY_CHECKSUM_status:
                    apisDiagInfo.TestName = AppResources.MEMORY_CHECKSUM_status;
                    apisDiagInfo.Tips = AppResources.MemoryChecksum_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.MEMORY_CHECKSUM_ERROR, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.StrokeCalibStatus:
                    apisDiagInfo.TestName = AppResources.StrokeCalibStatus;
                    apisDiagInfo.Tips = AppResources.StrokeCalibStatus_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.StrokeCalibStatus, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.AutoFunctionStatus:
                    apisDiagInfo.TestName = AppResources.AutoFunctionStatus;
                    apisDiagInfo.Tips = AppResources.AutoFunction_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.AutoFunctionStatus, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.PressCalibStatus:
                    apisDiagInfo.TestName = AppResources.PressCalibStatus;
                    apisDiagInfo.Tips = AppResources.PressCalibStatus_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.PressCalibStatus, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.EP_TransducerMinSignal:
                    apisDiagInfo.TestName = AppResources.EP_TransducerMinSignal;

                    // Both transducer limit tests share the same pair of tips, chosen only by
                    // device family; the level still comes from the flag.
                    if (APIS2XX)
                        apisDiagInfo.Tips = AppResources.EP_ErrorA_Tips;
                    else
                        apisDiagInfo.Tips = AppResources.EP_Error_Tips;

                    DiagInfoResultToString(diagnosticStatusSignals.EP_TRANSDUCER_MINSIGNAL, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.EP_TransducerMaxSignal:
                    apisDiagInfo.TestName = AppResources.EP_TransducerMaxSignal;

                    if (APIS2XX)
                        apisDiagInfo.Tips = AppResources.EP_ErrorA_Tips;
                    else
                        apisDiagInfo.Tips = AppResources.EP_Error_Tips;

                    DiagInfoResultToString(diagnosticStatusSignals.EP_TRANSDUCER_MAXSIGNAL, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.SupplyPressureStatus:
                    apisDiagInfo.TestName = AppResources.SupplyPressureStatus;
                    apisDiagInfo.Tips = AppResources.SupplyPressure_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.SupplyPressure, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.ValveZeroDisplacement:
                    apisDiagInfo.TestName = AppResources.ValveZeroDisplacement;
                    apisDiagInfo.Tips = AppResources.ValveZeroDisplacement_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.Valve_ZeroDisplacement, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.ValveSpanDisplacement:
                    apisDiagInfo.TestName = AppResources.ValveSpanDisplacement;
                    apisDiagInfo.Tips = AppResources.ValveSpanDisplacement_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.Valve_SpanDisplacement, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.ValveBlockage:
                    apisDiagInfo.TestName = AppResources.ValveBlockage;
                    apisDiagInfo.Tips = AppResources.ValveBlockage_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.Valve_Blockage, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.SP_SetByUser:
                    apisDiagInfo.TestName = AppResources.SP_SetByUser;
                    apisDiagInfo.Tips = AppResources.SP_SetByUser_Tips;
                    // From here through AutomaticSystemStability a raised flag only yields
                    // Warning, because DiagnosticFalseResultValue.Warning is passed.
                    DiagInfoResultToString(diagnosticStatusSignals.SP_SetByUser, DiagnosticFalseResultValue.Warning, ref apisDiagInfo);
                    break;

                case TestListEnum.PV_CalibRange:
                    apisDiagInfo.TestName = AppResources.PV_CalibRange;
                    apisDiagInfo.Tips = AppResources.PV_Calib_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.PV_CalibRange, DiagnosticFalseResultValue.Warning, ref apisDiagInfo);
                    break;

                case TestListEnum.LongWorkTime:
                    apisDiagInfo.TestName = AppResources.LongWorkTime;
                    apisDiagInfo.Tips = AppResources.LongWorkTime_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.LongWorkTime, DiagnosticFalseResultValue.Warning, ref apisDiagInfo);
                    break;

                case TestListEnum.LargeNumberOfCycles:
                    apisDiagInfo.TestName = AppResources.LargeNumberOfCycles;
                    apisDiagInfo.Tips = AppResources.LargeNumberOfCycles_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.LargeNumberOfCycles, DiagnosticFalseResultValue.Warning, ref apisDiagInfo);
                    break;

                case TestListEnum.HardDeviceConditions:
                    apisDiagInfo.TestName = AppResources.HardDeviceConditions;
                    apisDiagInfo.Tips = AppResources.HardDeviceConditions_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.HardDeviceConditions, DiagnosticFalseResultValue.Warning, ref apisDiagInfo);
                    break;

                case TestListEnum.SmallValveOperatingRange:
                    apisDiagInfo.TestName = AppResources.SmallValveOperatingRange;
                    apisDiagInfo.Tips = AppResources.SmallValveOperatingRange_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.SmallValveOperatingRange, DiagnosticFalseResultValue.Warning, ref apisDiagInfo);
                    break;

                case TestListEnum.AutomaticSystemStability:
                    apisDiagInfo.TestName = AppResources.AutomaticSystemStability;
                    apisDiagInfo.Tips = AppResources.AutomaticSystemStability_Tips;
                    DiagInfoResultToString(diagnosticStatusSignals.AutomaticSystemStability, DiagnosticFalseResultValue.Warning, ref apisDiagInfo);
                    break;

                case TestListEnum.ActuatorPressureHysteresis:
                    apisDiagInfo.TestName = AppResources.ActuatorPressureHysteresis;
                    // The result text is the measured hysteresis rather than a status word. For
                    // example, 12.46 becomes "12.5%", with the decimal separator taken from the
                    // current culture. The level comes separately from the PressureHysteresis
                    // flag.
                    apisDiagInfo.TestResult = diagnosticStatusSignals.ActuatorParam.MAX_HYST_PROC.ToString("0.0") + "%";

                    if (diagnosticStatusSignals.PressureHysteresis == true)
                    {
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                        apisDiagInfo.Tips = AppResources.ActuatorPressureHysteresis_Tips;
                    }
                    else
                    {
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                        apisDiagInfo.Tips = AppResources.NoTips;
                    }
                    break;

                case TestListEnum.HART_FrameErrorRate:
                    apisDiagInfo.TestName = AppResources.HART_FrameErrorRate;

                    // Multiplying by the double literal 100.00 first makes the whole expression
                    // floating-point, so the division does not truncate. Example: 15 errors over
                    // 1200 frames gives 1.25, shown as "1.25%". A frame counter of zero yields NaN
                    // or infinity instead of an exception.
                    double frameErrorRate = 100.00 * diagnosticStatusSignals.HartTotalErrorCounter / diagnosticStatusSignals.HartFrameCounter;

                    apisDiagInfo.TestResult = frameErrorRate.ToString("0.00") + "%";

                    // Both conditions must hold for a Warning. 15 errors in 1200 frames (1.25%)
                    // warns. 15 in 900 (1.67%) stays Ok because the counter is not above 1000.
                    // With a zero counter the second condition is false, so the row is Ok.
                    if (frameErrorRate>1 && diagnosticStatusSignals.HartFrameCounter>1000 )
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    break;

                case TestListEnum.HART_FrameCounter:
                    apisDiagInfo.TestName = AppResources.HART_FrameCounter;

                    // A plain count with no limit, so this row is always Ok.
                    apisDiagInfo.TestResult = diagnosticStatusSignals.HartFrameCounter.ToString();
                    apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    break;

                case TestListEnum.MainLoopStepTime0:
                    // The five loop-time tests share one resource name and differ only by the
                    // appended index " 0" to " 4".
                    apisDiagInfo.TestName = AppResources.MainLoopStepTime+" 0";

                    apisDiagInfo.TestResult = diagnosticStatusSignals.MainLoopStepTime0.ToString() + " ms";
                    // Strictly below 10 is Ok: 9 gives Ok, and 10 already gives Warning. The same
                    // limit is used for the other four loop steps.
                    if (diagnosticStatusSignals.MainLoopStepTime0 < 10)
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    break;

                case TestListEnum.MainLoopStepTime1:
                    apisDiagInfo.TestName = AppResources.MainLoopStepTime + " 1";

                    apisDiagInfo.TestResult = diagnosticStatusSignals.MainLoopStepTime1.ToString() + " ms";
                    if (diagnosticStatusSignals.MainLoopStepTime1 < 10)
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    break;

                case TestListEnum.MainLoopStepTime2:
                    apisDiagInfo.TestName = AppResources.MainLoopStepTime + " 2";

                    apisDiagInfo.TestResult = diagnosticStatusSignals.MainLoopStepTime2.ToString() + " ms";
                    if (diagnosticStatusSignals.MainLoopStepTime2 < 10)
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    break;

                case TestListEnum.MainLoopStepTime3:
                    apisDiagInfo.TestName = AppResources.MainLoopStepTime + " 3";

                    apisDiagInfo.TestResult = diagnosticStatusSignals.MainLoopStepTime3.ToString() + " ms";
                    if (diagnosticStatusSignals.MainLoopStepTime3 < 10)
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    break;

                case TestListEnum.MainLoopStepTime4:
                    apisDiagInfo.TestName = AppResources.MainLoopStepTime + " 4";

                    apisDiagInfo.TestResult = diagnosticStatusSignals.MainLoopStepTime4.ToString() + " ms";
                    if (diagnosticStatusSignals.MainLoopStepTime4 < 10)
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    break;

                case TestListEnum.HartMaxAnswareDelay:
                    apisDiagInfo.TestName = AppResources.HartMaxAnswareDelay;

                    apisDiagInfo.TestResult = diagnosticStatusSignals.HartMaxAnswareDelay.ToString() + " ms";
                    // The answer delay uses a higher limit: 255 is Ok and 256 is Warning.
                    if (diagnosticStatusSignals.HartMaxAnswareDelay < 256)
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    break;

                case TestListEnum.HartMaxByteGap:
                    apisDiagInfo.TestName = AppResources.HartMaxByteGap;

                    apisDiagInfo.TestResult = diagnosticStatusSignals.HartMaxByteGap.ToString() + " ms";
                    // The byte-gap limit matches the loop-step limit: values below 10 are Ok.
                    if (diagnosticStatusSignals.HartMaxByteGap < 10)
                        apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    else
                        apisDiagInfo.result = DiagnosticStatusEnum.Warning;
                    break;

                case TestListEnum.PressA_ParamStatus:
                    apisDiagInfo.TestName = AppResources.PressA_ParamStatus;
                    apisDiagInfo.Tips = AppResources.PressA_ParamStatus_Tips;
                    // A raised pressure parameter flag is treated as Error.
                    DiagInfoResultToString(diagnosticStatusSignals.PressA_param, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                case TestListEnum.Reaching_B_SidePressPosition:
                    apisDiagInfo.TestName = AppResources.Reaching_B_SidePressPosition;
                    
                    // Two flags can fail this test. When the first is raised, its own tip is shown
                    // and the row is Error. Only when it is clear does the second flag decide,
                    // with its own tip.
                    if (diagnosticStatusSignals.SupplyPr_VaBlock_EpB == true)
                    {
                        apisDiagInfo.Tips = AppResources.SupplyPr_VaBlock_EpB_Status_Tips;
                        DiagInfoResultToString(diagnosticStatusSignals.SupplyPr_VaBlock_EpB, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    }
                    else
                    {
                        apisDiagInfo.Tips = AppResources.SupplyPr_VaBlock_PressB_Status_Tips;
                        DiagInfoResultToString(diagnosticStatusSignals.SupplyPr_VaBlock_PressB, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    }
                    break;

                case TestListEnum.Reaching_A_SidePressPosition:
                    apisDiagInfo.TestName = AppResources.Reaching_A_SidePressPosition;

                    // Same two-flag scheme as the B-side test, using the VaBlock_EpB flag first
                    // and VaBlock_PressB second.
                    if (diagnosticStatusSignals.VaBlock_EpB == true)
                    {
                        apisDiagInfo.Tips = AppResources.VaBlock_EpB_Status_Tips;
                        DiagInfoResultToString(diagnosticStatusSignals.VaBlock_EpB, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    }
                    else
                    {
                        apisDiagInfo.Tips = AppResources.VaBlock_PressB_Status_Tips;
                        DiagInfoResultToString(diagnosticStatusSignals.VaBlock_PressB, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    }
                    break;

                case TestListEnum.PneumaticSystemTest:
                    apisDiagInfo.TestName = AppResources.PneumaticSystemTest;

                    // Device family only changes the tip text here; the outcome depends solely on
                    // SupplyPr_EpA.
                    if (APIS2XX)
                        apisDiagInfo.Tips = AppResources.PneumaticSysetemTestA_Tips;
                    else
                        apisDiagInfo.Tips = AppResources.PneumaticSystemTest_Tips;

                    DiagInfoResultToString(diagnosticStatusSignals.SupplyPr_EpA, DiagnosticFalseResultValue.Error, ref apisDiagInfo);
                    break;

                // Reached by any enum value without a case; the row keeps the defaults set at the
                // start.
                default:
                    apisDiagInfo.TestName = AppResources.Undefined;
                    break;
            }
            return apisDiagInfo;
        }

        /// <summary>
        /// Decides whether a test belongs in the list. Three independent filters apply: device
        /// family, presence of a pressure sensor in the signals, and service access. Any single
        /// match returns false, and a test matched by none is active. Because every filter only
        /// removes tests, their order does not change the outcome. The sensor check reads the
        /// stored command 211 signals.
        /// </summary>
        public bool CheckIfTestIsActive(TestListEnum Test, bool APIS2XX, bool ServicePassword)
        {
            // When APIS2XX is false, the pressure calibration, pressure parameter and both
            // side-position tests are hidden.
            if (APIS2XX == false)
            {
                // Only APIS 3XX
                if (Test == TestListEnum.PressCalibStatus)                   // No Pressure Calibration
                    return false;
                if (Test == TestListEnum.PressA_ParamStatus)                 // No Pressure Parameter
                    return false;
                if (Test == TestListEnum.Reaching_A_SidePressPosition)
                    return false;
                if (Test == TestListEnum.Reaching_B_SidePressPosition)
                    return false;
            }
            else
            {
                // Only APIS2XX 
                if (Test == TestListEnum.ValveZeroDisplacement)              // No Valve Diagnostic
                    return false;
                if (Test == TestListEnum.ValveSpanDisplacement)
                    return false;
                if (Test == TestListEnum.ValveBlockage)
                    return false;

                if (Test == TestListEnum.ActuatorPressureHysteresis)         // Not Checked for normal Work APIS2XX
                    return false;
            }

            // Without a pressure sensor, the PP channel, transducer, supply and pneumatic tests
            // are hidden. So are the valve, pressure parameter, side-position and hysteresis
            // tests, whatever the device family.
            if (diagnosticStatusSignals.PressureSensor == false)
            {
                // Only APIS 2XX with Pressure Sensor
                if (Test == TestListEnum.PP_ADC_status)                     // No Pressure sensor
                    return false;
                if (Test == TestListEnum.PP_SAMPLE_status)
                    return false;
                if (Test == TestListEnum.PP_FabricCalib_status)
                    return false;

                if (Test == TestListEnum.EP_TransducerMinSignal)            // Only for APIS 2XX EP channel is mandatory
                    return false;
                if (Test == TestListEnum.EP_TransducerMaxSignal)
                    return false;
                if (Test == TestListEnum.SupplyPressureStatus)              // Only for APIS 2XX 
                    return false;
                if (Test == TestListEnum.PneumaticSystemTest)               // Only for APIS 2XX 
                    return false;
                if (Test == TestListEnum.ValveZeroDisplacement)
                    return false;
                if (Test == TestListEnum.ValveSpanDisplacement)
                    return false;
                if (Test == TestListEnum.ValveBlockage)
                    return false;

                if (Test == TestListEnum.PressA_ParamStatus)
                    return false;
                if (Test == TestListEnum.Reaching_A_SidePressPosition)
                    return false;
                if (Test == TestListEnum.Reaching_B_SidePressPosition)
                    return false;

                if (Test == TestListEnum.ActuatorPressureHysteresis)
                    return false;
            }

            // The HART counters and timing rows appear only when ServicePassword is true.
            if (ServicePassword == false)
            {
                if (Test == TestListEnum.HART_FrameErrorRate)
                    return false;
                if (Test == TestListEnum.HART_FrameCounter)
                    return false;
                if (Test == TestListEnum.MainLoopStepTime0)
                    return false;
                if (Test == TestListEnum.MainLoopStepTime1)
                    return false;
                if (Test == TestListEnum.MainLoopStepTime2)
                    return false;
                if (Test == TestListEnum.MainLoopStepTime3)
                    return false;
                if (Test == TestListEnum.MainLoopStepTime4)
                    return false;
                if (Test == TestListEnum.HartMaxAnswareDelay)
                    return false;
                if (Test == TestListEnum.HartMaxByteGap)
                    return false;
            }
            // Any test not excluded above, including values without a case in GetApisDiagInfo,
            // counts as active.
            return true;
        }

        /// <summary>
        /// Produces the numbered per-test list. It visits enum values in ascending order, skips
        /// inactive tests, and numbers the kept rows consecutively as strings.
        /// </summary>
        public List<ApisDiagInfoDataStruct> GetApisDiagInfoList(bool APIS2XX, bool ServicePassword)
        {
            List<ApisDiagInfoDataStruct> DiagInfoList = new List<ApisDiagInfoDataStruct>();

            // The rows come from a new instance holding the same command 211 signals. Only those
            // signals affect the list, not this instance's forced status or work values.
            ApisDiagInfo apisDiagInfo1 = new ApisDiagInfo(diagnosticStatusSignals);
            ApisDiagInfoDataStruct diagData = new ApisDiagInfoDataStruct();

            // Incremented only for active tests and before use, so numbering starts at "1" with no
            // gaps. For example, if the second enum test is filtered out, the third one gets No
            // "2".
            short No = 0;

            // Incrementing the enum steps through its underlying integer values from PV_ADC_status
            // up to and including 41. Any value in that range without a case in GetApisDiagInfo
            // would appear as an Undefined row unless it is filtered out.
            for (TestListEnum i = TestListEnum.PV_ADC_status; (int)i <= 41; i++)
            {
                if (apisDiagInfo1.CheckIfTestIsActive(i,APIS2XX,ServicePassword) == true)
                {
                    No++;

                    diagData = apisDiagInfo1.GetApisDiagInfo(i, APIS2XX);

                    // GetApisDiagInfo leaves No unset, so the number is written here, after the
                    // row is built.
                    diagData.No = No.ToString();

                    DiagInfoList.Add(diagData);
                }
            }

            return DiagInfoList;
        }

        /// <summary>
        /// Builds the single row that reports a command 216 forced-diagnostic outcome. The first
        /// switch sets name, level and tip; the second derives the result text from the level.
        /// Several outcomes reuse the names and tips of the matching per-test rows, such as supply
        /// pressure and PV calibration range.
        /// </summary>
        public ApisDiagInfoDataStruct GetApisForcedDiagInfo()
        {
            ApisDiagInfoDataStruct apisDiagInfo = new ApisDiagInfoDataStruct();

            // Every listed outcome except ManualDiagResult_OK is an Error. A status not listed
            // leaves TestName and Tips unset and result at its default, and TestResult then
            // follows that default in the second switch.
            switch (ForcedDiagnosticStatus)
            {
                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_OK:
                    apisDiagInfo.TestName = AppResources.ForcedDiagFunction;
                    apisDiagInfo.result = DiagnosticStatusEnum.Ok;
                    apisDiagInfo.Tips = AppResources.NoTips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_HardwareError:
                    apisDiagInfo.TestName = AppResources.HardwareError;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.HardwareError_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_CalibrationError:
                    apisDiagInfo.TestName = AppResources.CalibrationError;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.CalibrationError_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_ConditionsError:
                    apisDiagInfo.TestName = AppResources.ConditionsError;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.ConditionsError_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_EpLoPressError:
                    apisDiagInfo.TestName = AppResources.EP_TransducerMinSignal;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.EP_ErrorA_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_EpHiPressError:
                    apisDiagInfo.TestName = AppResources.EP_TransducerMaxSignal;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.EP_ErrorA_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_SupplyPressError:
                    apisDiagInfo.TestName = AppResources.SupplyPressureStatus;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.SupplyPressure_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_PVSensorRangeError:
                    apisDiagInfo.TestName = AppResources.PV_CalibRange;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.PV_Calib_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_PVSensorMoveError:
                    apisDiagInfo.TestName = AppResources.PVSensorMoveError;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.PVSensorMoveError_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_AirLeakError:
                    apisDiagInfo.TestName = AppResources.AirLeakError;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.AirLeakError_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_PVError:
                    apisDiagInfo.TestName = AppResources.PV_SAMPLE_status;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.PV_Sample_Tips;
                    break;

                case ApisCommand216.ForcedDiagnosticStatusEnum.ManualDiagResult_SPError:
                    apisDiagInfo.TestName = AppResources.SP_SAMPLE_status;
                    apisDiagInfo.result = DiagnosticStatusEnum.Error;
                    apisDiagInfo.Tips = AppResources.SP_Sample_Tips;
                    break;
            }

            // Same level-to-text mapping as in DiagInfoResultToString. No case above sets Warning,
            // so that branch is not reached from this switch's outcomes.
            switch (apisDiagInfo.result)
            {
                case DiagnosticStatusEnum.Error:
                    apisDiagInfo.TestResult = AppResources.DiagInfoError;
                    break;

                case DiagnosticStatusEnum.Warning:
                    apisDiagInfo.TestResult = AppResources.DiagInfoWarning;
                    break;

                case DiagnosticStatusEnum.Ok:
                    apisDiagInfo.TestResult = AppResources.DiagInfoOk;
                    break;
            }
            // The forced result is always shown as a one-row list, hence the fixed number "1".
            apisDiagInfo.No = "1";
            return apisDiagInfo;
        }

        /// <summary>
        /// Placeholder row shown while a forced diagnostic is still running: Warning level, "..."
        /// as result and a wait tip. It reads no stored data.
        /// </summary>
        public ApisDiagInfoDataStruct GetApisForcedDiagWaitInfo()
        {
            ApisDiagInfoDataStruct apisDiagInfo = new ApisDiagInfoDataStruct();

            apisDiagInfo.TestName = AppResources.ForcedDiagFunction;
            apisDiagInfo.result = DiagnosticStatusEnum.Warning;
            apisDiagInfo.TestResult = "...";
            apisDiagInfo.Tips = AppResources.WaitForTestComplete;
            apisDiagInfo.No = "1";

            return apisDiagInfo;
        }

        /// <summary>
        /// Placeholder row for a forced diagnostic that stopped before finishing. It differs from
        /// the wait row only in the Error level and the interruption tip.
        /// </summary>
        public ApisDiagInfoDataStruct GetApisForcedDiagInterruptedInfo()
        {
            ApisDiagInfoDataStruct apisDiagInfo = new ApisDiagInfoDataStruct();

            apisDiagInfo.TestName = AppResources.ForcedDiagFunction;
            apisDiagInfo.result = DiagnosticStatusEnum.Error;
            apisDiagInfo.TestResult = "...";
            apisDiagInfo.Tips = AppResources.TestInterrupted;
            apisDiagInfo.No = "1";

            return apisDiagInfo;
        }

        /// <summary>
        /// Builds five fixed rows from the work counters given to the third constructor. One row
        /// variable is reused: each block writes all five fields (No, TestName, result, Tips,
        /// TestResult) before Add, so nothing from the previous row carries over. If a block stops
        /// setting one of them, that field keeps the previous row's value.
        /// </summary>
        public List<ApisDiagInfoDataStruct> GetApisDiagnosticWorkDataList()
        {
            List<ApisDiagInfoDataStruct> DiagInfoList = new List<ApisDiagInfoDataStruct>();

            ApisDiagInfoDataStruct diagData = new ApisDiagInfoDataStruct();

            diagData.No = "1";
            diagData.TestName = AppResources.TotalWorkTime;
            // Strictly below 43800 is Ok: 43799.9 is Ok, while 43800.0 gives Warning with the
            // long-work-time tip.
            if (workTime < 43800)
            {
                diagData.result = DiagnosticStatusEnum.Ok;
                diagData.Tips = AppResources.NoTips;
            }
            else
            {
                diagData.result = DiagnosticStatusEnum.Warning;
                diagData.Tips = AppResources.LongWorkTime_Tips;
            }
            diagData.TestResult = workTime.ToString("0.0") + " h";
            DiagInfoList.Add(diagData);

            // The historic PV work time has no limit and is always Ok.
            diagData.No = "2";
            diagData.TestName = AppResources.PV_HistWorkTime;
            diagData.result = DiagnosticStatusEnum.Ok;
            diagData.Tips = AppResources.NoTips;
            diagData.TestResult = PV_HistWorkTime.ToString("0.0") + " h";
            DiagInfoList.Add(diagData);

            diagData.No = "3";
            diagData.TestName = AppResources.LargeNumberOfCycles;
            // Up to and including 500000 cycles is Ok, and 500001 gives Warning. The count is
            // shown as a plain integer.
            if (cycleCounter <= 500000)
            {
                diagData.result = DiagnosticStatusEnum.Ok;
                diagData.Tips = AppResources.NoTips;
            }
            else
            {
                diagData.result = DiagnosticStatusEnum.Warning;
                diagData.Tips = AppResources.LargeNumberOfCycles_Tips;
            }
            diagData.TestResult = cycleCounter.ToString();
            DiagInfoList.Add(diagData);

            diagData.No = "4";
            diagData.TestName = AppResources.MinWorkTemperature;
            // -40.0 is still Ok, while -40.5 gives Warning with the underheating tip.
            if (minimumTemperature >= -40)
            {
                diagData.result = DiagnosticStatusEnum.Ok;
                diagData.Tips = AppResources.NoTips;
            }
            else
            {
                diagData.result = DiagnosticStatusEnum.Warning;
                diagData.Tips = AppResources.Underheating_Tips;
            }
            diagData.TestResult = minimumTemperature.ToString("0.0") + " °C";
            DiagInfoList.Add(diagData);

            diagData.No = "5";
            diagData.TestName = AppResources.MaxWorkTemperature;
            // 85.0 is still Ok, while 85.1 gives Warning with the overheating tip.
            if (maximumTemperature <= 85)
            {
                diagData.result = DiagnosticStatusEnum.Ok;
                diagData.Tips = AppResources.NoTips;
            }
            else
            {
                diagData.result = DiagnosticStatusEnum.Warning;
                diagData.Tips = AppResources.Overheating_Tips;
            }
            diagData.TestResult = maximumTemperature.ToString("0.0") + " °C";
            DiagInfoList.Add(diagData);

            return DiagInfoList;
        }
    }
}
