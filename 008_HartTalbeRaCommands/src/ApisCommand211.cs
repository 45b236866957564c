/*
 * Decodes the payload of command 211 into one struct of diagnostic flags and counters. SetData
 * first clears every flag. If the payload holds at least 16 bytes, it then sets flags from the
 * bits of bytes 0 to 4 and reads two 32-bit counters, a 16-bit value and a single byte from bytes
 * 5 to 15. The same struct type also carries five step-time bytes and a set of actuator
 * parameters, which this class never writes. ApisCommand212 fills the step times in its own copy
 * of the struct.
 */
using System;
using Hart.Universal;

namespace Hart.TalbeRa.Commands{
    public class ApisCommand211: HartCommand
    {
        /// <summary>
        /// This is public and mutable, so callers read results straight from this field after
        /// SetData returns. Because it is a struct, handing it to another command (as
        /// ApisCommand212's second constructor accepts) passes a copy, not a shared reference.
        /// </summary>
        public ApisCommand211.DiagnosticStatusSignalsStruct diagnosticStatusSignals = new ApisCommand211.DiagnosticStatusSignalsStruct();
        /// <summary>
        /// Holds every value decoded by commands 211 and 212. The declaration order does not follow
        /// the payload order: HartFrameCounter is declared before HartTotalErrorCounter, yet the
        /// payload carries the error counter first.
        /// </summary>
        public struct DiagnosticStatusSignalsStruct{
            public bool PV_ADC_ERROR;
            public bool PV_SAMPLE_ERROR;
            public bool SP_ADC_ERROR;
            public bool SP_SAMPLE_ERROR;
            public bool PP_ADC_ERROR;
            public bool PP_SAMPLE_ERROR;
            public bool TP_ADC_ERROR;
            public bool TP_SAMPLE_ERROR;
            public bool OVERHEATING;
            public bool UNDERHEATING;
            public bool MEMORY_CHECKSUM_ERROR;
            public bool SP_FABRIC_CALIB_ERROR;
            public bool PP_FABRIC_CALIB_ERROR;
            /// <summary>
            /// Declared as long, but SetData fills it from a 4-byte signed integer, so the values
            /// it receives stay within the range of int.
            /// </summary>
            public long HartFrameCounter;
            public long HartTotalErrorCounter;
            /// <summary>
            /// ApisCommand211.SetData never touches the five step-time bytes; only
            /// ApisCommand212.SetData writes them, from its payload bytes 0 to 4.
            /// </summary>
            public byte MainLoopStepTime0;
            public byte MainLoopStepTime1;
            public byte MainLoopStepTime2;
            public byte MainLoopStepTime3;
            public byte MainLoopStepTime4;
            /// <summary>
            /// Read as an unsigned 16-bit value from payload bytes 13 and 14.
            /// </summary>
            public ushort HartMaxAnswareDelay;
            /// <summary>
            /// Copied directly from payload byte 15, the last byte covered by the 16-byte minimum
            /// length.
            /// </summary>
            public byte HartMaxByteGap;
            public bool EP_TRANSDUCER_MINSIGNAL;
            public bool EP_TRANSDUCER_MAXSIGNAL;
            public bool SupplyPressure;
            public bool Valve_ZeroDisplacement;
            public bool Valve_SpanDisplacement;
            public bool Valve_Blockage;
            public bool SP_SetByUser;
            public bool StrokeCalibStatus;
            public bool AutoFunctionStatus;
            public bool PressCalibStatus;
            public bool PV_CalibRange;
            public bool LongWorkTime;
            public bool LargeNumberOfCycles;
            public bool HardDeviceConditions;
            public bool SmallValveOperatingRange;
            public bool AutomaticSystemStability;
            public bool PressA_param;
            public bool SupplyPr_EpA;
            public bool SupplyPr_VaBlock_EpB;
            public bool SupplyPr_VaBlock_PressB;
            public bool VaBlock_EpB;
            public bool VaBlock_PressB;
            public bool PressureHysteresis;
            public bool PressureSensor;
            /// <summary>
            /// Neither SetData in these commands assigns this nested value, so in a freshly created
            /// struct all six doubles stay at 0.
            /// </summary>
            public ApisCommand211.ActuatorParamStruct ActuatorParam;
        }
        /// <summary>
        /// Six double values named as low/high pairs; they are only declared here and no shown
        /// SetData decodes them.
        /// </summary>
        public struct ActuatorParamStruct{
            public double MAX_HYST_PRESS;
            public double MAX_HYST_PROC;
		    public double PP_ACTIVE_Lo;
            public double PP_ACTIVE_Hi;
            public double PP_Reserve_Lo;
            public double PP_Reserve_Hi;

        }

        /// <summary>
        /// Passes command number 211, the device and a resource text to HartCommand. The class
        /// overrides only SetData, so any request payload comes from the base class.
        /// </summary>
        public ApisCommand211(Device device) : base(211, device, AppResources.DiagnosticDataRead) { }

        /// <summary>
        /// Returns true only when the payload is at least 16 bytes. The flags are cleared before
        /// that check, so a short payload leaves every flag false while the counters keep whatever
        /// values an earlier call stored.
        /// </summary>
        public override bool SetData(byte[] data)
        {
        //sets all diagist signals to false
            {
                // Clearing first stops a flag whose bit is now 0 from keeping a true left by a
                // previous response. The checks below only ever set flags to true, never back to
                // false.
                diagnosticStatusSignals.PV_ADC_ERROR = false;
                diagnosticStatusSignals.PV_SAMPLE_ERROR = false;
                diagnosticStatusSignals.SP_ADC_ERROR = false;
                diagnosticStatusSignals.SP_SAMPLE_ERROR = false;
                diagnosticStatusSignals.PP_ADC_ERROR = false;
                diagnosticStatusSignals.PP_SAMPLE_ERROR = false;
                diagnosticStatusSignals.TP_ADC_ERROR = false;
                diagnosticStatusSignals.TP_SAMPLE_ERROR = false;
                diagnosticStatusSignals.OVERHEATING = false;
                diagnosticStatusSignals.UNDERHEATING = false;
                diagnosticStatusSignals.MEMORY_CHECKSUM_ERROR = false;
                diagnosticStatusSignals.SP_FABRIC_CALIB_ERROR = false;
                diagnosticStatusSignals.PP_FABRIC_CALIB_ERROR = false;
                diagnosticStatusSignals.EP_TRANSDUCER_MINSIGNAL = false;
                diagnosticStatusSignals.EP_TRANSDUCER_MAXSIGNAL = false;
                diagnosticStatusSignals.SupplyPressure = false;
                diagnosticStatusSignals.Valve_ZeroDisplacement = false;
                diagnosticStatusSignals.Valve_SpanDisplacement = false;
                diagnosticStatusSignals.Valve_Blockage = false;
                diagnosticStatusSignals.SP_SetByUser = false;
                diagnosticStatusSignals.StrokeCalibStatus = false;
                diagnosticStatusSignals.AutoFunctionStatus = false;
                diagnosticStatusSignals.PressCalibStatus = false;
                diagnosticStatusSignals.PV_CalibRange = false;
                diagnosticStatusSignals.LongWorkTime = false;
                diagnosticStatusSignals.LargeNumberOfCycles = false;
                diagnosticStatusSignals.HardDeviceConditions = false;
                diagnosticStatusSignals.SmallValveOperatingRange = false;
                diagnosticStatusSignals.AutomaticSystemStability = false;
                diagnosticStatusSignals.PressA_param = false;
                diagnosticStatusSignals.SupplyPr_VaBlock_EpB = false;
                diagnosticStatusSignals.SupplyPr_VaBlock_PressB = false;
                diagnosticStatusSignals.VaBlock_EpB = false;
                diagnosticStatusSignals.VaBlock_PressB = false;
                diagnosticStatusSignals.SupplyPr_EpA = false;
                diagnosticStatusSignals.PressureSensor = false;
                diagnosticStatusSignals.PressureHysteresis = false;


            }

            // Sixteen bytes is exactly the span read below: five flag bytes (0–4), two 4-byte
            // counters (5–8 and 9–12), a 2-byte value (13–14) and one byte (15). Longer payloads
            // are accepted and the extra bytes are ignored.
            if (data.Length >= 16)
            {
                // Byte 0 carries eight flags, one per Bit index 0 to 7, in the order PV, SP, PP,
                // TP, each as an ADC error followed by a sample error.
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[0]))
                {
                    diagnosticStatusSignals.PV_ADC_ERROR = true;
                }
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[1]))
                {
                    diagnosticStatusSignals.PV_SAMPLE_ERROR = true;
                }
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[2]))
                {
                    diagnosticStatusSignals.SP_ADC_ERROR = true;
                }
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[3]))
                {
                    diagnosticStatusSignals.SP_SAMPLE_ERROR = true;
                }
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[4]))
                {
                    diagnosticStatusSignals.PP_ADC_ERROR = true;
                }
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[5]))
                {
                    diagnosticStatusSignals.PP_SAMPLE_ERROR = true;
                }
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[6]))
                {
                    diagnosticStatusSignals.TP_ADC_ERROR = true;
                }
                if (Converters.int2bool(data[0] & Converters.bitConstans.Bit[7]))
                {
                    diagnosticStatusSignals.TP_SAMPLE_ERROR = true;
                }
                // Byte 1 sets OVERHEATING through PP_FABRIC_CALIB_ERROR on Bits 0–4, then
                // EP_TRANSDUCER_MINSIGNAL, EP_TRANSDUCER_MAXSIGNAL and SupplyPressure on Bits 5–7.
                // These last three are declared far apart from the first five in the struct.
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[0]))
                {
                    diagnosticStatusSignals.OVERHEATING = true;
                }
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[1]))
                {
                    diagnosticStatusSignals.UNDERHEATING = true;
                }
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[2]))
                {
                    diagnosticStatusSignals.MEMORY_CHECKSUM_ERROR = true;
                }
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[3]))
                {
                    diagnosticStatusSignals.SP_FABRIC_CALIB_ERROR = true;
                }
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[4]))
                {
                    diagnosticStatusSignals.PP_FABRIC_CALIB_ERROR = true;
                }
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[5]))
                {
                    diagnosticStatusSignals.EP_TRANSDUCER_MINSIGNAL = true;
                }
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[6]))
                {
                    diagnosticStatusSignals.EP_TRANSDUCER_MAXSIGNAL = true;
                }
                if (Converters.int2bool(data[1] & Converters.bitConstans.Bit[7]))
                {
                    diagnosticStatusSignals.SupplyPressure = true;
                }
                // Byte 2 uses all eight bits, from Valve_ZeroDisplacement on Bit 0 through
                // PV_CalibRange on Bit 7, following the struct's declaration order.
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[0]))
                {
                    diagnosticStatusSignals.Valve_ZeroDisplacement = true;
                }
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[1]))
                {
                    diagnosticStatusSignals.Valve_SpanDisplacement = true;
                }
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[2]))
                {
                    diagnosticStatusSignals.Valve_Blockage = true;
                }
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[3]))
                {
                    diagnosticStatusSignals.SP_SetByUser = true;
                }
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[4]))
                {
                    diagnosticStatusSignals.StrokeCalibStatus = true;
                }
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[5]))
                {
                    diagnosticStatusSignals.AutoFunctionStatus = true;
                }
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[6]))
                {
                    diagnosticStatusSignals.PressCalibStatus = true;
                }
                if (Converters.int2bool(data[2] & Converters.bitConstans.Bit[7]))
                {
                    diagnosticStatusSignals.PV_CalibRange = true;
                }
                // Byte 3 Bits 6 and 7 go to SupplyPr_VaBlock_EpB and SupplyPr_VaBlock_PressB. In
                // the struct, SupplyPr_EpA is declared between PressA_param and these two, but it
                // is read from byte 4 instead.
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[0]))
                {
                    diagnosticStatusSignals.LongWorkTime = true;
                }
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[1]))
                {
                    diagnosticStatusSignals.LargeNumberOfCycles = true;
                }
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[2]))
                {
                    diagnosticStatusSignals.HardDeviceConditions = true;
                }
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[3]))
                {
                    diagnosticStatusSignals.SmallValveOperatingRange = true;
                }
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[4]))
                {
                    diagnosticStatusSignals.AutomaticSystemStability = true;
                }
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[5]))
                {
                    diagnosticStatusSignals.PressA_param = true;
                }
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[6]))
                {
                    diagnosticStatusSignals.SupplyPr_VaBlock_EpB = true;
                }
                if (Converters.int2bool(data[3] & Converters.bitConstans.Bit[7]))
                {
                    diagnosticStatusSignals.SupplyPr_VaBlock_PressB = true;
                }
                // Byte 4 uses only Bits 0 to 4, and Bits 5 to 7 are ignored. SupplyPr_EpA comes
                // from Bit 2, and PressureSensor from Bit 3 ahead of PressureHysteresis on Bit 4,
                // which is the reverse of their declaration order.
                if (Converters.int2bool(data[4] & Converters.bitConstans.Bit[0]))
                {
                    diagnosticStatusSignals.VaBlock_EpB = true;
                }
                if (Converters.int2bool(data[4] & Converters.bitConstans.Bit[1]))
                {
                    diagnosticStatusSignals.VaBlock_PressB = true;
                }
                if (Converters.int2bool(data[4] & Converters.bitConstans.Bit[2]))
                {
                    diagnosticStatusSignals.SupplyPr_EpA = true;
                }
                if (Converters.int2bool(data[4] & Converters.bitConstans.Bit[3]))
                {
                    diagnosticStatusSignals.PressureSensor = true;
                }
                if (Converters.int2bool(data[4] & Converters.bitConstans.Bit[4]))
                {
                    diagnosticStatusSignals.PressureHysteresis = true;
                }


                // BitConverter reads in the machine's native byte order, which is little-endian on
                // common platforms. There, bytes 5–8 of 0x0A,0x00,0x00,0x00 give 10. The signed
                // 32-bit result widens into the long field.
                diagnosticStatusSignals.HartTotalErrorCounter = BitConverter.ToInt32(data, 5);
                // The frame counter comes next, at bytes 9–12, after the error counter even though
                // the struct declares it first.
                diagnosticStatusSignals.HartFrameCounter = BitConverter.ToInt32(data, 9);
                // Two bytes at offsets 13–14, read unsigned, so the value ranges from 0 to 65535.
                diagnosticStatusSignals.HartMaxAnswareDelay = BitConverter.ToUInt16(data, 13);
                diagnosticStatusSignals.HartMaxByteGap = data[15];



                // True means all flags and the four values from bytes 5 to 15 were refreshed from
                // this payload.
                return true;
            }
            else
            {
                // By this point the flags are already cleared, so a false result leaves the struct
                // with all flags false and stale counters, not unchanged.
                return false;
            }
        }
    }
}
