/*
 * Times one full stroke of an actuator in each direction and reports the fill speed, the vent
 * speed and their average. Start reads the position, drives the actuator toward the nearer end and
 * starts a Java thread that polls the position once a second through three phases. Monitoring
 * starts at the first end, then the actuator travels to the far end and back. After that the
 * thread sizes the record count from the elapsed time, requests the recorded samples and
 * subscribes to OnDataRecordFullReady, whose handler computes the speeds from DataRecord.
 * ThreadResult and abortEvent are shared between the thread, Stop and that handler, and they
 * decide whether TestOK, TestFailure or FunctionStopped is raised.
 */
using System;
using System.Threading;


using Java.Lang;
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class SpeedTest
    {
        public EventHandler<EventArgs> TestOK;
        public EventHandler<EventArgs> TestFailure;
        public EventHandler<EventArgs> FunctionStopped;
        /// <summary>
        /// Number of samples that SpeedCalculation scans. Step 2 recomputes it from the elapsed
        /// test time and clamps it to the range 2 to 800.
        /// </summary>
        int MonitoringDRNoRecords = 200;
        /// <summary>
        /// Sampling period in seconds (0.16 s). It is sent to the device in milliseconds, so 160
        /// here, and the third constructor replaces it.
        /// </summary>
        float SamplingTime = 160 / 1000f;
        /// <summary>
        /// Counts consecutive one-second polls in which the position moved less than 0.25. A count
        /// above 10 is treated as a stall.
        /// </summary>
        int LpTimes;
        ManualResetEvent initEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by Stop. The polling loop checks it each pass and step 2 checks it again just before
        /// requesting the data read.
        /// </summary>
        ManualResetEvent abortEvent = new ManualResetEvent(false);
        Func<bool> ActuatorDisCharge, ActuatorCharge, ActuatorChargeExit;
        Func<ushort, ushort, bool, bool> MonitoringStart;
        Action<ushort, ushort, bool> MonitoringRead;
        Func<float> ReadPosition;
        byte ApisSoftwareRevision;
        /// <summary>
        /// True when the start position is below 50. In that case the actuator first vents down
        /// below 5, then the fill stroke is measured, then the vent stroke; otherwise the order is
        /// reversed.
        /// </summary>
        bool ChargeDirection;
        public float SpeedCharge;
        public float SpeedDisCharge;
        public float AvgSpeed;
        public float MaxSpeed;
        public float MinSpeed;
        public bool TestResult;
        float TestTime;
        int StepTest;
        /// <summary>
        /// Array taken from APIS once. SpeedCalculation reads its PV values only after
        /// OnDataRecordFullReady fires.
        /// </summary>
        Common.ApisDevice.DataRecordStruct[] DataRecord;
        Java.Lang.Thread myThread;
        ManualResetEvent ExternalAbortEvent;
        DateTime BeginTime, EndTime;
        float EndPosition;
        Func<float, bool> SetPosition;
        Common.IProgressView progressView;
        Common.ApisDevice APIS;
        /// <summary>
        /// 0 means the loop ended by abort, 1 means the data read is pending and the handler will
        /// report, and 2 means TestFailure was already raised.
        /// </summary>
        int ThreadResult;
        //First Version
        public SpeedTest(SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.ApisDevice apis, SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.IProgressView progressView, System.Threading.ManualResetEvent abortEvent)
        {
            ExternalAbortEvent = abortEvent;
            APIS = apis;
            this.progressView = progressView;
            ActuatorCharge = APIS.FillChamber;
            ActuatorDisCharge = APIS.VentChamber;
            ActuatorChargeExit = APIS.VentFillChamberExit;
            ReadPosition = APIS.ReadPosition;
            MonitoringStart = APIS.MonitoringStart;
            MonitoringRead = APIS.MonitoringReadFast;
            DataRecord = APIS.DataRecord;
            // With no SetPosition, the actuator is left at the end where the last measured stroke
            // stopped.
            SetPosition = null;
            EndPosition = 0;
            TestResult = false;
            // When the revision is below 3, ActuatorChargeExit is called before every direction
            // change during measurement.
            ApisSoftwareRevision = APIS.SoftwareRevision;
        }
        //Second Version
        public SpeedTest(SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.ApisDevice apis, float EndPositionValue, SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.IProgressView progressView, System.Threading.ManualResetEvent abortEvent)
        {
            ExternalAbortEvent = abortEvent;
            APIS = apis;
            this.progressView = progressView;
            ActuatorCharge = APIS.FillChamber;
            ActuatorDisCharge = APIS.VentChamber;
            ActuatorChargeExit = APIS.VentFillChamberExit;
            ReadPosition = APIS.ReadPosition;
            MonitoringStart = APIS.MonitoringStart;
            MonitoringRead = APIS.MonitoringReadFast;
            DataRecord = APIS.DataRecord;
            // After the last stroke, the actuator is commanded to EndPositionValue through
            // SetFixedPosition.
            SetPosition = APIS.SetFixedPosition;
            EndPosition = EndPositionValue;
            TestResult = false;
            ApisSoftwareRevision = APIS.SoftwareRevision;
        }
        //Third Version
        public SpeedTest(SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.ApisDevice apis, float EndPositionValue, float ApproxTravelTime, SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common.IProgressView progressView, System.Threading.ManualResetEvent abortEvent)
        {
            ExternalAbortEvent = abortEvent;
            APIS = apis;
            this.progressView = progressView;
            ActuatorCharge = APIS.FillChamber;
            ActuatorDisCharge = APIS.VentChamber;
            ActuatorChargeExit = APIS.VentFillChamberExit;
            ReadPosition = APIS.ReadPosition;
            MonitoringStart = APIS.MonitoringStart;
            MonitoringRead = APIS.MonitoringReadFast;
            DataRecord = APIS.DataRecord;
            SetPosition = APIS.SetFixedPosition;
            EndPosition = EndPositionValue;
            TestResult = false;
            // Sizes the sample period so that two strokes span about 25 samples. For example,
            // ApproxTravelTime 2 s gives 2*2/25 = 0.16 s, which is sent as 160 ms.
            SamplingTime = 2.0f * ApproxTravelTime / 25.0f;
            ApisSoftwareRevision = APIS.SoftwareRevision;
        }
        /// <summary>
        /// Resets the phase and stall counter and clears the internal abort, so a finished instance
        /// can be started again.
        /// </summary>
        public void Start()
        {
            StepTest = 0;
            LpTimes = 0;
            initEvent.Set();
            abortEvent.Reset();
            // Example: a position of 30 makes ChargeDirection true, so the actuator vents toward
            // the low end before measuring begins. The actuator is already commanded when the
            // thread starts.
            ChargeDirection = ReadPosition() < 50;
            if (ChargeDirection)
            {
                progressView.SetText(AppResources.ActuatorVent);
                ActuatorDisCharge();
            }
            else
            {
                progressView.SetText(AppResources.ActuatorFill);
                ActuatorCharge();
            }
            myThread = new Java.Lang.Thread(myThreadRun)
            {
                Name = "SpeedTest"
            };
            myThread.Start();

        }
        private void myThreadRun()
        {
            float PositionBefore = 0, Position = 0;
            ThreadResult = 0;
            // PositionBefore starts at 0, so the first stall comparison is against 0 rather than a
            // real earlier reading.
            Java.Lang.Thread.Sleep(200);
            progressView.SetText(AppResources.SpeedTest);
            progressView.SetRange(0, 100);
            // Three ways to end the loop: Stop, the caller's abort event, or an abort from the
            // progress view. Each is only noticed at the next one-second poll.
            while (!abortEvent.WaitOne(0) && !ExternalAbortEvent.WaitOne(0) && !progressView.IsAborting())
            {
                Position = ReadPosition();
                // StepTest 0 waits for the start end, 1 for the far end, and 2 for the return to
                // the start end.
                switch (StepTest)
                {
                    case 0:
                        if (ChargeDirection)
                        {
                            progressView.StepTo(100 - (int)Position);
                            if (Position < 5)
                            {
                                // Asks for 800 samples, the same as the clamp upper limit, and
                                // marks BeginTime as the stroke timing starts.
                                MonitoringStart(800, (ushort)(SamplingTime * 1000), false);
                                BeginTime = DateTime.Now;
                                if (ApisSoftwareRevision < 3)
                                    ActuatorChargeExit();
                                progressView.SetText(AppResources.ChargeTimeTest);
                                ActuatorCharge();
                                StepTest = 1;
                            }
                        }
                        else
                        {
                            progressView.StepTo((int)Position);
                            if (Position > 95)
                            {
                                MonitoringStart(800, (ushort)(SamplingTime * 1000), false);
                                BeginTime = DateTime.Now;
                                if (ApisSoftwareRevision < 3)
                                    ActuatorChargeExit();
                                progressView.SetText(AppResources.DisChargeTimeTest);
                                ActuatorDisCharge();
                                StepTest = 1;
                            }
                        }
                        break;
                    case 1:
                        if (ChargeDirection)
                        {
                            // During the fill stroke, progress follows the position directly;
                            // during a vent stroke it is shown as 100 minus the position.
                            progressView.StepTo((int)Position);
                            if (Position > 95)
                            {
                                if (ApisSoftwareRevision < 3)
                                    ActuatorChargeExit();
                                progressView.SetText(AppResources.DisChargeTimeTest);
                                ActuatorDisCharge();
                                StepTest = 2;
                            }
                        }
                        else
                        {
                            progressView.StepTo(100 - (int)Position);
                            if (Position < 5)
                            {
                                if (ApisSoftwareRevision < 3)
                                    ActuatorChargeExit();
                                progressView.SetText(AppResources.ChargeTimeTest);
                                ActuatorCharge();
                                StepTest = 2;
                            }

                        }
                        break;
                    case 2:
                        if (ChargeDirection)
                        {
                            progressView.StepTo(100 - (int)Position);
                            if (Position < 5)
                            {
                                // Both strokes are done, so the actuator is released and EndTime
                                // closes the measured interval.
                                ActuatorChargeExit();
                                EndTime = DateTime.Now;
                                if (SetPosition != null)
                                    SetPosition(EndPosition);
                                // Example: 4.0 s elapsed divided by 0.16 s gives 25 samples to
                                // read. Below 2 or above 800 is clamped.
                                MonitoringDRNoRecords = (int)(TimeLib.TimeFunctions.DeltaTimeSeconds(EndTime, BeginTime) / SamplingTime);
                                if (MonitoringDRNoRecords > 800) MonitoringDRNoRecords = 800;
                                if (MonitoringDRNoRecords < 2) MonitoringDRNoRecords = 2;
                                // If Stop came from outside meanwhile, no read is requested,
                                // ThreadResult stays 0 and the loop reports Aborted.
                                if (!abortEvent.WaitOne(0))
                                {
                                    progressView.SetText(AppResources.DataRead);
                                    // Stop must run first: it ends the loop, resets ThreadResult
                                    // to 0 and removes the handler. Setting 1 afterwards keeps the
                                    // post-loop code from reporting Aborted and lets the handler
                                    // raise TestOK.
                                    Stop();
                                    ThreadResult = 1;
                                    // The handler is attached before the read is requested, so
                                    // the speed calculation runs when the device reports the
                                    // record complete.
                                    APIS.OnDataRecordFullReady += APIS_OnDataRecordFullReady;
                                    MonitoringRead((ushort)MonitoringDRNoRecords, (ushort)(SamplingTime * 1000), false);
                                }
                                else
                                {
                                    ThreadResult = 0;
                                }
                            }
                        }
                        else
                        {
                            // Mirror of the branch above for the case where the test started near
                            // the high end, so the return stroke finishes above 95.
                            progressView.StepTo((int)Position);
                            if (Position > 95)
                            {
                                ActuatorChargeExit();
                                EndTime = DateTime.Now;
                                if (SetPosition != null)
                                    SetPosition(EndPosition);
                                MonitoringDRNoRecords = (int)(TimeLib.TimeFunctions.DeltaTimeSeconds(EndTime, BeginTime) / SamplingTime);
                                if (MonitoringDRNoRecords > 800) MonitoringDRNoRecords = 800;
                                if (MonitoringDRNoRecords < 2) MonitoringDRNoRecords = 2;
                                if (!abortEvent.WaitOne(0))
                                {
                                    progressView.SetText(AppResources.DataRead);
                                    Stop();
                                    ThreadResult = 1;
                                    // Subscribed only after Stop, because Stop removes this same
                                    // handler.
                                    APIS.OnDataRecordFullReady += APIS_OnDataRecordFullReady;
                                    MonitoringRead((ushort)MonitoringDRNoRecords, (ushort)(SamplingTime * 1000), false);
                                }
                                else
                                {
                                    ThreadResult = 0;
                                }
                            }
                        }
                        break;

                }
                // Stall check. For example, readings of 50.1 then 50.2 differ by 0.1 and count as
                // no movement; after 11 such polls in a row, about 11 s, the test fails. Any
                // larger move resets the count.
                if (System.Math.Abs(Position - PositionBefore) < (0.25f))
                {
                    if (++LpTimes > 10)
                    {
                        // Stop sets ThreadResult to 0, so the 2 below must follow it, otherwise
                        // the loop would also report Aborted.
                        Stop();
                        ActuatorChargeExit();
                        ThreadResult = 2;
                        RaiseEvent(TestFailure);
                    }
                }
                else
                {
                    LpTimes = 0;
                }
                PositionBefore = Position;

                Java.Lang.Thread.Sleep(1000);
            }
            // A ThreadResult of 1 leaves reporting to the data-ready handler, and 2 has already
            // raised TestFailure.
            if (progressView != null)
                progressView.End();
            if (ThreadResult == 0)
            {
                progressView.SetText(AppResources.Aborted);
                RaiseEvent(FunctionStopped);
            }
        }
        /// <summary>
        /// Calls the handler with this instance as sender and a new EventArgs. A null handler does
        /// nothing.
        /// </summary>
        private void RaiseEvent(EventHandler<EventArgs> e)
        {
            if (e != null)
            {
                EventArgs arg = new EventArgs();
                e(this, arg);
            }
        }

        /// <summary>
        /// Runs once the requested samples are in DataRecord, on whichever thread APIS raises the
        /// event.
        /// </summary>
        private void APIS_OnDataRecordFullReady(object sender, EventArgs e)
        {
            // A failed calculation sets ThreadResult to 2, so neither TestOK nor Aborted follows
            // in this same call.
            if (!SpeedCalculation())
            {
                Stop();
                ActuatorChargeExit();
                ThreadResult = 2;
                RaiseEvent(TestFailure);
            }
            if (ThreadResult == 1)
            {
                TestResult = true;
                RaiseEvent(TestOK);
            }
            if (ThreadResult == 0)
            {
                progressView.SetText(AppResources.Aborted);
                RaiseEvent(FunctionStopped);
            }
            // Unsubscribes so that later record reads on the same device do not rerun the
            // calculation.
            APIS.OnDataRecordFullReady -= APIS_OnDataRecordFullReady;
        }

        /// <summary>
        /// Can be called from outside to abort; the thread notices it at its next poll. It sends no
        /// actuator command itself, which is why the stall path calls ActuatorChargeExit after it.
        /// </summary>
        public void Stop()
        {
            APIS.OnDataRecordFullReady -= APIS_OnDataRecordFullReady;
            ThreadResult = 0;
            initEvent.Reset();
            abortEvent.Set();
            if(progressView != null)
                progressView.End();
        }

        /// <summary>
        /// Measures each stroke between the 10 and 90 crossings. Example with ChargeDirection true:
        /// the first PV above 10 is at index 3 (12), and the first PV above 90 after it is at index
        /// 8 (92). That gives SpeedCharge = (92-12)/(0.16*5) = 100 per second. The next two scans
        /// do the same for the return stroke.
        /// </summary>
        bool SpeedCalculation()
        {
            // If no crossing is found, the indexes keep these defaults and the speed field keeps
            // its earlier value, which is 0 on a new instance and so fails the checks below.
            int IndexT1 = 0, IndexT2 = MonitoringDRNoRecords - 1;
            float Pos1 = 0, Pos2 = DataRecord[IndexT2].PV;
            for (int i = 0; i < MonitoringDRNoRecords; i++)
            {
                if (ChargeDirection)
                {
                    if (DataRecord[i].PV > 10)
                    {
                        IndexT1 = i;
                        Pos1 = DataRecord[i].PV;
                        break;
                    }
                }
                else
                {
                    if (DataRecord[i].PV < 90)
                    {
                        IndexT1 = i;
                        Pos1 = DataRecord[i].PV;
                        break;
                    }
                }
            }

            // Scanning starts at the first crossing, so the far crossing found belongs to the same
            // stroke.
            for (int i = IndexT1; i < MonitoringDRNoRecords; i++)
            {
                if (ChargeDirection)
                {
                    if (DataRecord[i].PV > 90)
                    {
                        IndexT2 = i;
                        Pos2 = DataRecord[i].PV;
                        SpeedCharge = (Pos2 - Pos1) / (SamplingTime * (IndexT2 - IndexT1));
                        break;
                    }
                }
                else
                {
                    if (DataRecord[i].PV < 10)
                    {
                        IndexT2 = i;
                        Pos2 = DataRecord[i].PV;
                        SpeedDisCharge = (Pos1 - Pos2) / (SamplingTime * (IndexT2 - IndexT1));
                        break;
                    }
                }
            }

            // Starts at the far end of the first stroke to find where the return stroke leaves it.
            for (int i = IndexT2; i < MonitoringDRNoRecords; i++)
            {
                if (ChargeDirection)
                {
                    if (DataRecord[i].PV < 90)
                    {
                        IndexT1 = i;
                        Pos1 = DataRecord[i].PV;
                        break;
                    }
                }
                else
                {
                    if (DataRecord[i].PV > 10)
                    {
                        IndexT1 = i;
                        Pos1 = DataRecord[i].PV;
                        break;
                    }
                }
            }

            for (int i = IndexT1; i < MonitoringDRNoRecords; i++)
            {
                if (ChargeDirection)
                {
                    if (DataRecord[i].PV < 10)
                    {
                        IndexT2 = i;
                        Pos2 = DataRecord[i].PV;
                        SpeedDisCharge = (Pos1 - Pos2) / (SamplingTime * (IndexT2 - IndexT1));
                        break;
                    }
                }
                else
                {
                    if (DataRecord[i].PV > 90)
                    {
                        IndexT2 = i;
                        Pos2 = DataRecord[i].PV;
                        SpeedCharge = (Pos2 - Pos1) / (SamplingTime * (IndexT2 - IndexT1));
                        break;
                    }
                }
            }
            // Max and min are simply the larger and smaller of the two stroke speeds.
            AvgSpeed = (SpeedCharge + SpeedDisCharge) / 2;
            MaxSpeed = SpeedCharge;
            MinSpeed = SpeedDisCharge;
            if (SpeedCharge < SpeedDisCharge)
            {
                MaxSpeed = SpeedDisCharge;
                MinSpeed = SpeedCharge;
            }

            // Speeds outside 0.1 to 2000 position units per second are rejected as implausible, as
            // is a return stroke whose two crossings fall on the same sample.
            if (SpeedCharge > 2000) return false;
            if (SpeedCharge < 0.1f) return false;
            if (SpeedDisCharge > 2000) return false;
            if (SpeedDisCharge < 0.1f) return false;
            if (IndexT2 - IndexT1 == 0) return false;
            return true;
        }
    }

}
