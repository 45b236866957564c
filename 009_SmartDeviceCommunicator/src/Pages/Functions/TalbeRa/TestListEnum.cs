/*
 * Diagnostic test identifiers with implicit values from 0 (PV_ADC_status) through 41
 * (HartMaxByteGap), one for each of the 42 members. Inserting, removing or reordering a member
 * shifts the numeric value of every member after it. Any stored or exchanged value would then map
 * to a different test.
 */
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
public enum TestListEnum
{
PV_ADC_status,
PV_SAMPLE_status,
SP_ADC_status,
SP_SAMPLE_status,
SP_FabricCalib_status,
PP_ADC_status,
PP_SAMPLE_status,
PP_FabricCalib_status,
TP_ADC_status,
TP_SAMPLE_status,
TEMPERATURE_status,
MEMORY_CHECKSUM_status,
StrokeCalibStatus,
AutoFunctionStatus,
PressCalibStatus,
EP_TransducerMinSignal,
EP_TransducerMaxSignal,
SupplyPressureStatus,
PneumaticSystemTest,
ValveZeroDisplacement,
ValveSpanDisplacement,
ValveBlockage,
PressA_ParamStatus,
Reaching_A_SidePressPosition,
Reaching_B_SidePressPosition,
SP_SetByUser,
PV_CalibRange,
LongWorkTime,
LargeNumberOfCycles,
HardDeviceConditions,
SmallValveOperatingRange,
AutomaticSystemStability,
ActuatorPressureHysteresis,
HART_FrameErrorRate,
HART_FrameCounter,
MainLoopStepTime0,
MainLoopStepTime1,
MainLoopStepTime2,
MainLoopStepTime3,
MainLoopStepTime4,
HartMaxAnswareDelay,
HartMaxByteGap
}
}
