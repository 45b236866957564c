/*
 * Runs an automated step-response test on an ApisDevice positioner and turns the recorded response
 * into new controller parameters. Start reads the current position, starts device monitoring,
 * sends the first setpoint and starts a 100 ms Xamarin.Forms timer. A Java worker thread waits for
 * the timer's tick flag and, on each tick, sends the next setpoint until four further steps have
 * run. It then requests the data record. When the device reports the record complete,
 * ResultsCalculate scores overshoot, error, dead time, oscillation and step gain, and TuningStep5
 * uses those scores to adjust Kp, Ti and Tf before an end or step event is raised. The timer, the
 * thread and the device callback share state through instance fields such as TimerTick, StepNo and
 * ThreadResult.
 */
using System;
using Plugin.Toast;
using Xamarin.Forms;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using System.Threading;
using TimeLib;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    /// <summary>
    /// One instance runs one test, driven by Start and Stop. The public result fields hold the
    /// scores of the last ResultsCalculate call, for callers and for the tuning logic.
    /// </summary>
    public class AutoTuning
    {
        /// <summary>
        /// Only TuningStep5 reads this value, where it scales or replaces TfGhost; the fuzzy tuning
        /// call does not receive it.
        /// </summary>
        public enum DynamicCriterions : byte { Gentle, Standard, Fast }
        const byte MaxSteps = 2;
        /// <summary>
        /// Raised through RaiseEvent from the full-record callback, and OnStopped also from the
        /// worker thread. Which one fires depends on TuningStep5's verdict and on Test; OnStopped
        /// marks an aborted run.
        /// </summary>
        public  EventHandler<EventArgs> OnTuningEnd, OnTuningEndNoSuccess, OnStepEnd,OnStopped;

        /// <summary>
        /// Device operations are held as delegates that the constructor binds to the matching
        /// ApisDevice methods, so the sequence code calls them without naming the device.
        /// </summary>
        public delegate bool SetPositionDel(float position);
        private SetPositionDel SetPosition;
        public delegate bool MonitoringStartDel(UInt16 DRNoRecords, UInt16 DRSamplingTime, bool ProgressView);
        private MonitoringStartDel MonitoringStart;
        public delegate void MonitoringReadDel(UInt16 DRNoRecords, UInt16 DRSamplingTime, bool ProgressView);
        private MonitoringReadDel MonitoringRead;
        public delegate float ReadPositionDel();
        private ReadPositionDel ReadPosition;
        /// <summary>
        /// Number of records to analyse, set at the last step from elapsed time divided by
        /// MonitoringSamplingTime; the ResultsCalculate loops stop at it.
        /// </summary>
        private int MonitoringDRNoRecords;
        /// <summary>
        /// Sampling interval in milliseconds, StepTime40/35 with a floor of 10. It is used both for
        /// the device recording and to turn sample counts into seconds in the analysis.
        /// </summary>
        private UInt16 MonitoringSamplingTime;
        private byte ApisSoftwareRevision;

        /// <summary>
        /// Worker thread running myThreadRun; it waits on initEvent, which Start sets and Stop
        /// resets.
        /// </summary>
        private Java.Lang.Thread myThread;
        private ManualResetEvent initEvent = new ManualResetEvent (false);
        /// <summary>
        /// Set by Stop to end the worker loop; Start resets it.
        /// </summary>
        private ManualResetEvent abortEvent = new ManualResetEvent (false);
        /// <summary>
        /// Caller-supplied event that also ends the worker loop when set.
        /// </summary>
        private ManualResetEvent ExternalAbortEvent;
        private IProgressView progressWindow;

        /// <summary>
        /// TimerTick is set by myTimer_Elapsed once a step's time has passed and cleared by the
        /// worker thread. TimerRecurring keeps the Forms timer running until Stop clears it.
        /// </summary>
        private bool TimerTick=false,TimerRecurring=false;

        private bool Test;
        /// <summary>
        /// Duration of the current step in milliseconds; myTimer_Elapsed divides it by its 100 ms
        /// period to count ticks.
        /// </summary>
        private int StepTime;
        /// <summary>
        /// Step durations in milliseconds that the constructor scales from one base time in the
        /// ratio 15:25:40:60.
        /// </summary>
        private int StepTime15;
        private int StepTime25; 
        private int StepTime40; 
        private int StepTime60; 
        /// <summary>
        /// Counts 100 ms timer ticks within the current step and is reset when the step advances.
        /// </summary>
        private short TimerLp = 0;
        /// <summary>
        /// Parameters under tuning; KpChange, TiChange and TuningStep5 modify them in place.
        /// </summary>
        public ApisDevice.ControllerParameters PIDParam;
        /// <summary>
        /// Reference values from TheoreticParam; KpChange and TiChange clamp against them.
        /// </summary>
        public ApisDevice.ControllerParameters TheoreticPIDParam;
        /// <summary>
        /// Record array taken from the device in the constructor. ResultsCalculate indexes it once
        /// the full-record event has fired.
        /// </summary>
        public ApisDevice.DataRecordStruct[] DataRecord;
        /// <summary>
        /// Index of the next setpoint in myThreadRun's switch; 4 means all steps are done and the
        /// record is read.
        /// </summary>
        private int StepNo;
        private float ActuatorMinSpeed,ActuatorMaxSpeed,ChargeSpeed,DisChargeSpeed;
        /// <summary>
        /// When true, the actuator works reversed: setpoints are sent as 100 minus the value, and
        /// the analysis mirrors PV the same way.
        /// </summary>
        private bool RevIN;
        /// <summary>
        /// StartPV is the position read in Start and picks which of two mirrored setpoint sequences
        /// runs. LastSP and ActualSP feed the progress text and SetPosition.
        /// </summary>
        private double StartPV,LastSP,ActualSP;
        /// <summary>
        /// The span from monitoring start to the end of the last step decides how many records are
        /// read.
        /// </summary>
        private DateTime StartTime, EndTime;
        public DynamicCriterions DynamicCriterion;


        private ApisDevice APIS;
        /// <summary>
        /// Written by the worker thread and by Stop, and read by the full-record callback. A value
        /// of 1 means the steps finished and the record should be scored; 0 means the run was
        /// stopped.
        /// </summary>
        private volatile int ThreadResult;

        /// <summary>
        /// Overshoot figures in the PV's percent units. The S-prefixed ones are multiplied by
        /// 100/step height, so they read as percent of the step.
        /// </summary>
        public float MaxOvershoot, SMaxOvershoot, MaxOvershootRise, MaxOvershootFall;
        public float SMaxOvershootRise, SMaxOvershootFall, AvgOvershoot, AvgOvershootRise, AvgOvershootFall;
        private float AvgOvershootRiseSum,AvgOvershootFallSum;
        public float AvgError;
        private float AvgErrorSum;
        public float MaxError;
        /// <summary>
        /// NonStability counts oscillation reversals found in ResultsCalculate and drives
        /// StabilityResult. The two integrals sum error over time in seconds.
        /// </summary>
        public float NonStability,ErrorModuleInt,ErrorSquareInt,TheoreticErrorModuleInt;
        public float MaxDelayTime;
        public float MaxLocalAvgOvershoot;
        public float AvgStepGainError;
        public float MinStepGainError;


        /// <summary>
        /// Builds starting controller values from the actuator's travel speeds and firmware
        /// revision. Kp falls as the summed speed rises, with formulas and caps that vary by
        /// revision. Ti depends on the slower speed, clamped to 4–60 for On_Off and 15–80
        /// otherwise. Td falls from 0.15 as the faster speed rises and is held between 0.05 and
        /// 0.5. Example: revision 3, non-On_Off, speeds 50 and 30 give Kp = 1 + 250/80 = 4.125, Ti
        /// = 1600/30 ≈ 53.3 and Td = 0.15 − 0.05 = 0.1.
        /// </summary>
        public static ApisDevice.ControllerParameters TheoreticParam(float MaxSpeed, float MinSpeed, ApisDevice.ActuatorActingType ActuatorType,byte ApisSoftwareRevision)
        {
            ApisDevice.ControllerParameters Theo = new ApisDevice.ControllerParameters();
            // Only revisions 0 and 1 keep this value; revision 2 and revisions from 3 up replace
            // it below.
            Theo.Kp = 0.4f + 350f / (MaxSpeed + MinSpeed);
            if (Theo.Kp > 8f)
            {
                Theo.Kp = 8f;
            }
            if (ApisSoftwareRevision == 2)
            {
                Theo.Kp = 0.5f + 400f / (MaxSpeed + MinSpeed);
                if (Theo.Kp > 10f)
                {
                    Theo.Kp = 10f;
                }
            }
            else if (ApisSoftwareRevision >= 3)
            {
                if (ActuatorType == ApisDevice.ActuatorActingType.On_Off)
                {
                    Theo.Kp = 1f + 110f / MinSpeed + 40f / MaxSpeed;
                }
                else
                {
                    Theo.Kp = 1f + 250f / (MaxSpeed + MinSpeed);
                }

                if (Theo.Kp > 10f)
                {
                    Theo.Kp = 10f;
                }
            }

            Theo.NonstableGainAchieved = false;
            if (ActuatorType == ApisDevice.ActuatorActingType.On_Off)
            {
                // Example: MinSpeed 20 gives 800/20 = 40 s, inside the 4–60 band. A zero MinSpeed
                // makes the float quotient infinite, and the upper cap then limits it.
                Theo.Ti = 800f / MinSpeed;
                if (Theo.Ti > 60f)
                {
                    Theo.Ti = 60f;
                }
                if (Theo.Ti < 4f)
                {
                    Theo.Ti = 4f;
                }
            }
            else
            {
                Theo.Ti = 1600f/ MinSpeed;
                if (Theo.Ti > 80f)
                {
                    Theo.Ti = 80f;
                }
                if (Theo.Ti < 15f)
                {
                    Theo.Ti = 15f;
                }
            }
            Theo.Tf = 0.01f;
            // MaxSpeed is a by-value parameter, so capping it at 150 affects only the Td
            // calculation here. Td reaches the 0.05 floor at MaxSpeed 100, and at the cap the raw
            // value 0 is raised to 0.05.
            if (MaxSpeed>150f)
            {
                MaxSpeed = 150f;
            }
            Theo.Td = 0.15f - (MaxSpeed / 1000f);
            if (Theo.Td<0.05)
            {
                Theo.Td = 0.05f;
            }
            if (Theo.Td>0.5)
            {
                Theo.Td = 0.5f;
            }
            return Theo;
        }

        /// <summary>
        /// Binds the device delegates and orders the two speeds into min and max. It then derives
        /// step durations and the sampling time from the slower speed or from the current Tf,
        /// whichever gives the longer time. TheoreticPIDParam is built here for the Double acting
        /// type, whatever the actuator is.
        /// </summary>
        public AutoTuning (ApisDevice apis, ApisDevice.ControllerParameters PIDParam, DynamicCriterions DynamicCriterion,
        float ChargeSpeed, float DisChargeSpeed, bool RevIN, IProgressView progressView, ManualResetEvent abortEvent, bool Test)
        {
            APIS = apis;
            this.progressWindow = progressView;
            SetPosition = new SetPositionDel(APIS.SetFixedPosition);
            ReadPosition = new ReadPositionDel(APIS.ReadPosition);
            MonitoringStart = new MonitoringStartDel(APIS.MonitoringStart);
            MonitoringRead = new MonitoringReadDel (APIS.MonitoringReadFast);
            this.Test = Test;
            this.DynamicCriterion = DynamicCriterion;

            ApisSoftwareRevision = APIS.SoftwareRevision;
            // Equal speeds take the else branch; either way ActuatorMinSpeed ends up as the
            // smaller value.
            if (ChargeSpeed> DisChargeSpeed)
            {
                ActuatorMinSpeed = DisChargeSpeed;
                ActuatorMaxSpeed = ChargeSpeed;
            }
            else
            {
                ActuatorMaxSpeed = DisChargeSpeed;
                ActuatorMinSpeed = ChargeSpeed;
            }
            this.ChargeSpeed = ChargeSpeed;
            this.DisChargeSpeed = DisChargeSpeed;

            // Both branches compute 2000 ms plus a multiple of max(100/MinSpeed, k·Tf). Below
            // revision 2 the multiple is 180 and k is 5, since 18000/MinSpeed = 180·(100/MinSpeed)
            // and 18000/(20/Tf) = 180·5·Tf.
            if (ApisSoftwareRevision < 2)
            {
                if ((100f / ActuatorMinSpeed) > (PIDParam.Tf*5))
                {
                    // Example: MinSpeed 10 and Tf 1 give 100/10 = 10 > 5, so StepTime15 = 2000 +
                    // 1800 = 3800 ms and StepTime40 = 2000 + 4800 = 6800 ms.
                    StepTime15 = 2000 + (int)(18000d / ActuatorMinSpeed);
                    StepTime25 = 2000 + (int)(30000d / ActuatorMinSpeed);
                    StepTime40 = 2000 + (int)(48000d / ActuatorMinSpeed);
                    StepTime60 = 2000 + (int)(72000d / ActuatorMinSpeed);
                }
                else
                {
                    StepTime15 = 2000 + (int)(18000d / (20f / PIDParam.Tf));
                    StepTime25 = 2000 + (int)(30000d / (20f / PIDParam.Tf));
                    StepTime40 = 2000 + (int)(48000d / (20f / PIDParam.Tf));
                    StepTime60 = 2000 + (int)(72000d / (20f / PIDParam.Tf));
                }
            }
            else
            {
                // From revision 2 the multiple is 210 and k is 1: 21000/MinSpeed =
                // 210·(100/MinSpeed), and the else branch uses 210·Tf directly.
                if ((100f / ActuatorMinSpeed) > (PIDParam.Tf * 1))
                {
                    StepTime15 = 2000 + (int)(21000d / ActuatorMinSpeed);
                    StepTime25 = 2000 + (int)(35000d / ActuatorMinSpeed);
                    StepTime40 = 2000 + (int)(56000d / ActuatorMinSpeed);
                    StepTime60 = 2000 + (int)(84000d / ActuatorMinSpeed);
                }
                else
                {
                    StepTime15 = 2000 + (int)(210d * (PIDParam.Tf));
                    StepTime25 = 2000 + (int)(350d * (PIDParam.Tf));
                    StepTime40 = 2000 + (int)(560d * (PIDParam.Tf));
                    StepTime60 = 2000 + (int)(840d * (PIDParam.Tf));
                }
            }

            // Spreads about 35 samples over a 40 % step. Example: StepTime40 = 6800 gives 194 ms,
            // while very short steps are floored at 10 ms below.
            MonitoringSamplingTime = (UInt16)(StepTime40 / 35);
            // Minimum DR sample time------------------------------
            if (MonitoringSamplingTime<10)
            {
                MonitoringSamplingTime = 10;
            }

            this.RevIN = RevIN;
            // Arrays are reference types, so this field refers to the array object the device
            // holds at construction.
            DataRecord = APIS.DataRecord;
            this.PIDParam = PIDParam;
            ExternalAbortEvent = abortEvent;
            TheoreticPIDParam = TheoreticParam(ActuatorMaxSpeed, ActuatorMinSpeed, ApisDevice.ActuatorActingType.Double, ApisSoftwareRevision);
        }

        /// <summary>
        /// Called every 100 ms by the Forms timer. It raises TimerTick once TimerLp reaches
        /// StepTime/100 − 1, so a 6800 ms step fires after 67 calls, about 6.7 s. Returning
        /// TimerRecurring keeps the timer alive; returning false after Stop ends it.
        /// </summary>
        private bool myTimer_Elapsed() {
            if (++TimerLp >= (StepTime/100)-1)
            {
                TimerLp = 0;
                TimerTick = true;
            }
            return TimerRecurring;
        }

        /// <summary>
        /// Worker loop that sequences the setpoints. It blocks until Start sets initEvent, then
        /// spins on TimerTick; each tick sends the setpoint chosen for the current StepNo and
        /// advances it. At StepNo 4 it computes the record count, calls Stop, sets ThreadResult to
        /// 1 and requests the record, and Stop's abortEvent then ends the loop. If the loop ends
        /// while ThreadResult is still 0, it reports the abort.
        /// </summary>
        private void myThreadRun()
        {
            ThreadResult = 0;
            initEvent.WaitOne();
            Java.Lang.Thread.Sleep(200);
            // The empty loop spins until progressWindow is non-null; the calls after it use the
            // view without further checks.
            do
            {

            }
            while (progressWindow == null);
            progressWindow.Begin();
            progressWindow.SetText(AppResources.Step + " " + AppResources.From + " " + LastSP.ToString("0")+"% "+AppResources.To+" "+ ActualSP.ToString("0")+"%");
            progressWindow.SetRange(0, 100);
            LastSP = ActualSP;

            // There are three ways out: Stop's abortEvent, the caller's ExternalAbortEvent, or the
            // user aborting in the progress view. Without a tick, the body does nothing and the
            // loop keeps spinning.
            while (!abortEvent.WaitOne(0) && (!ExternalAbortEvent.WaitOne(0)) && (!progressWindow.IsAborting ()))
            {
                if (TimerTick)
                {
                    TimerTick = false;
                    if (progressWindow!=null)
                    {
                        // StepNo 0 to 4 moves the bar through 0, 25, 50, 75 and 100.
                        progressWindow.StepTo(StepNo * 25);
                    }

                // Each case picks the setpoint and duration for the step that begins now. With
                // StartPV below 50, the sequence after Start's 5 % is 15, 50, 90, 30; otherwise it
                // mirrors to 85, 50, 10, 70. The duration set here is what myTimer_Elapsed counts
                // for that step.
                switch (StepNo)
                {
                    case 0:
                        // Setting first setpoint
                        if (StartPV<50)
                        {
                            ActualSP = 15;
                        }
                        else
                        {
                            ActualSP = 85;
                        }
                        StepTime = StepTime15;
                        break;
                    case 1:
                        // Setting second setpoint
                        ActualSP = 50;
                        StepTime = StepTime40;
                        break;
                    case 2:
                        // Setting third setpoint
                        if (StartPV < 50)
                        {
                            ActualSP = 90;
                        }
                        else
                        {
                            ActualSP = 10;
                        }
                        StepTime = StepTime40;
                        break;
                    case 3:
                        // Setting fourth setpoint
                        if (StartPV < 50)
                        {
                            ActualSP = 30;
                        }
                        else
                        {
                            ActualSP = 70;
                        }
                        StepTime = StepTime60;
                        break;
                    case 4:
                            //read data record
                            if (!abortEvent.WaitOne(0))
                        {
                            if (progressWindow != null)
                            {
                                    progressWindow.SetText(AppResources.DataRead);
                                }
                            EndTime = DateTime.Now;
                                // Example: 36 s since StartTime at a 194 ms sample time gives
                                // 36000/194 = 185 records, by integer division.
                                MonitoringDRNoRecords = (int)(1000f * TimeLib.TimeFunctions.DeltaTimeSeconds(EndTime, StartTime)) / MonitoringSamplingTime;
                            // Stop clears ThreadResult, removes any earlier handler, ends the
                            // timer and sets abortEvent, so this loop exits after the current
                            // pass. ThreadResult is then set to 1 so the callback scores the
                            // record instead of reporting an abort.
                            Stop();
                            ThreadResult = 1;
                                // The handler is attached before the read is requested. It detaches
                                // itself once the full record arrives.
                                APIS.OnDataRecordFullReady += APIS_OnDataRecordFullReady;
                                MonitoringRead(((UInt16)(MonitoringDRNoRecords)), MonitoringSamplingTime, false);
                        }
                        else
                        { 
                            // Reached only if abortEvent was set since the loop check; the run is
                            // then treated as aborted.
                            ThreadResult = 0;
                        }
                        break;
                }
                // The progress text shows the unmirrored value; RevIN mirrors only what is sent to
                // the device.
                if (StepNo<4)
                {
                    progressWindow.SetText(AppResources.Step + " " + AppResources.From + " " + LastSP.ToString("0") + "% " + AppResources.To + " " + ActualSP.ToString("0") + "%");
                    LastSP = ActualSP;
                    if (RevIN)
                    {
                        ActualSP = 100f - ActualSP;
                    }
                    SetPosition((float)ActualSP);
                    }
                    // After case 4 this leaves StepNo at 5, and the loop exits on its next check
                    // because Stop set abortEvent.
                    StepNo++;
                    TimerLp = 0;
                }
            }

            // ThreadResult is still 0 here when an abort ended the loop before case 4 completed.
            if (ThreadResult == 0)
            {
                if (progressWindow != null)
                {
                    progressWindow.SetText(AppResources.Aborted);
                }
                RaiseEvent(OnStopped);
            }
        }

        /// <summary>
        /// Device callback for the complete record. A run stopped after the request (ThreadResult
        /// 0) only reports the abort. Otherwise the record is scored with a 2 % step threshold, and
        /// TuningStep5's verdict picks the event: 0 asks for another step, 1 ends tuning, 2 ends
        /// without success. In Test mode every verdict ends with OnTuningEnd.
        /// </summary>
        private void APIS_OnDataRecordFullReady(object sender, EventArgs e)
        {
            
            if (ThreadResult==0)
            {
                if (progressWindow!=null)
                {
                    progressWindow.SetText(AppResources.Aborted);
                }
                RaiseEvent(OnStopped);
            } else
            {
                // calculate results and if findings are satisfactory end if not next step
                ResultsCalculate(2f);
                switch (TuningStep5(DynamicCriterion))
                {
                    case 0:
                        if (Test == false)
                        {
                            RaiseEvent(OnStepEnd);
                        }
                        else
                        {
                            RaiseEvent(OnTuningEnd);
                        }
                        break;
                    case 1:
                        if (progressWindow != null)
                        {
                            progressWindow.SetText(AppResources.FunctionEnd);
                        }
                        RaiseEvent(OnTuningEnd);
                        break;
                    case 2:
                        if (Test == false)
                        {
                            RaiseEvent(OnTuningEndNoSuccess);
                        }
                        else
                        {
                            RaiseEvent(OnTuningEnd);
                        }
                        break;
                }
            }
            // Detaching here, after the events are raised, leaves later records unhandled until
            // case 4 attaches the handler again.
            APIS.OnDataRecordFullReady -= APIS_OnDataRecordFullReady;
        }

        /// <summary>
        /// Skips the call when no handler is attached; each raise passes this instance as sender.
        /// </summary>
        private void RaiseEvent(EventHandler<EventArgs> e)
        {
            if (e!=null)
            {
                EventArgs args = new EventArgs();
                e(this, args);
            };
        }

        private void ProgressViewStart()
        {
            progressWindow.SetText(AppResources.StepResponseTest);
        }

        /// <summary>
        /// Resets the step counter, releases the worker thread and starts the first step. The first
        /// setpoint is 5 % or 95 %, on the same side as the current position, and it runs for
        /// StepTime25. Monitoring is started with 800 records before that setpoint is sent.
        /// StartTime, taken just before, later decides how many records are read.
        /// </summary>
        public void Start()
        {
            //fill step time (20%;35%,50% of traveltime)
            StepNo = 0;
            StepTime = StepTime25;
            //start thread
            initEvent.Set();
            // Clearing abortEvent allows a new run after an earlier Stop.
            abortEvent.Reset();
            // determine startPV and one of two predefined step points
            StartPV = ReadPosition();
            // LastSP starts at the measured position, so the first progress text reads from the
            // actual PV.
            LastSP = StartPV;
            if (StartPV<50)
            {
                ActualSP = 5;
            }
            else
            {
                ActualSP = 95;
            }
            // Each call creates a new thread, which runs once through the sequence.
            myThread = new Java.Lang.Thread(myThreadRun);
            myThread.Start();
            // start progress viewer
            ProgressViewStart();

            // go to fist SP
            StartTime = DateTime.Now;
            MonitoringStart(800, MonitoringSamplingTime, false);
            if (RevIN)
            {
                ActualSP = 100f - ActualSP;
            }
            SetPosition((float)ActualSP);
            // start timer for every step
            TimerRecurring = true;
            // The Forms timer drives step timing by calling myTimer_Elapsed every 100 ms until
            // TimerRecurring is false.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), myTimer_Elapsed);
        }
        
        /// <summary>
        /// Ends a run, either from the worker thread at the last step or from a caller. It removes
        /// the record callback and marks the run as not finished. The timer stops at its next call,
        /// and the thread cannot start again until Start. It also signals the loop to exit and
        /// closes the progress view.
        /// </summary>
        public void Stop()
        {
            APIS.OnDataRecordFullReady -= APIS_OnDataRecordFullReady;
            ThreadResult = 0;
            TimerRecurring = false;
            initEvent.Reset();
            abortEvent.Set();
            if (progressWindow!=null)
            {
                progressWindow.End();
            }
        }
        

        /// <summary>
        /// Scans the record for setpoint jumps of at least LevelSensitivity percent. Between each
        /// jump and the next it measures overshoot, mean overshoot error, dead time, oscillation
        /// reversals, end error and step-gain error, and folds these into the public max and
        /// average fields. It then integrates absolute and squared error over the whole record and
        /// builds a reference error integral from the speeds. Sums and maxima are reset first, but
        /// AvgOvershootRise, AvgOvershootFall and AvgError are written only when their count is
        /// above zero.
        /// </summary>
        public void ResultsCalculate(float LevelSensitivity)
        {
            float HighPVraw=0f,LowPVraw=0f,DelayTime=0f;
            float OvershootRise = 0f, OvershootFall = 0f, SOvershootRise = 0f, SOvershootFall = 0f;
            int StepStartRecord=0,NonstableSamples=0;
            NonStability = 0f;
            int AvgOvershootRiseCount=0,AvgOvershootFallCount=0,AvgErrorCount=0,StepGainCounter=0;
            float StepHeight,StepHeighPV,SamplesPerPct,LowOvershootHeight=-50f,HighOvershootHeight=150f,HighPVperc;
            bool OvershootInProgress=false,RiseStep=false,RiseDirectionInProgress=false,HighOvershoot=false,LowOvershoot=false;
            float LocalErrorSum = 0f;
            int LocalErrorCount = 0;
            AvgOvershootRiseSum = 0f;
            AvgOvershootFallSum = 0f;
            AvgErrorSum = 0f;
            MaxOvershootFall = 0f; MaxOvershootRise = 0f; SMaxOvershootFall = 0f; SMaxOvershootRise = 0f; MaxError = 0f;
            AvgStepGainError = 0f;
            MinStepGainError = 0f;
            MaxLocalAvgOvershoot = 0f; MaxDelayTime = 0f;
            // find setpoint steps
            for (int i = 1; i < MonitoringDRNoRecords-1; i++)
            {
                // find step
                if (Math.Abs(DataRecord[i].SP - DataRecord[i - 1].SP) >= LevelSensitivity)
                {
                     // SamplesPerPct turns an overshoot into percent of this step: a 35 % step
                     // gives 100/35 ≈ 2.86, so a 1.4 % overshoot scores 4.
                     StepHeight = Math.Abs(DataRecord[i].SP - DataRecord[i - 1].SP);
                     SamplesPerPct = 100f / StepHeight;
                     // The running PV maximum starts below any value and the running minimum above
                     // any, so the first examined sample sets both.
                     LowOvershootHeight = -50f; HighOvershootHeight = 150f;
                     // PV just before the jump; the step-gain check compares the PV at the step's
                     // end against it.
                     HighPVperc = DataRecord[i - 1].PV; // for step gain evaluation

                     OvershootRise = 0f;OvershootFall = 0f;
                     SOvershootRise = 0f;SOvershootFall = 0f;
                     OvershootInProgress = false;
                     LocalErrorSum = 0f;LocalErrorCount = 0;
                     DelayTime = 0f;HighPVraw = DataRecord[i].PV;
                     HighOvershoot = false;LowOvershoot = false;
                     // Direction resolve
                     if (DataRecord[i].SP > DataRecord[i - 1].SP)
                     {
                          // Both directions set RiseStep, which here only means the step's dead
                          // time is not yet measured. LowPVraw and StepStartRecord mark the
                          // pre-jump sample for that measurement.
                          RiseDirectionInProgress = true;
                          LowPVraw = DataRecord[i - 1].PV; // delay calculation
                          StepStartRecord = i - 1; // delay calculation
                          RiseStep = true; //delay calculation
                     }
                     if (DataRecord[i].SP < DataRecord[i - 1].SP)
                     {
                          RiseDirectionInProgress = false;
                          LowPVraw = DataRecord[i - 1].PV; // delay calculation
                          StepStartRecord = i - 1;// delay calculation
                          RiseStep = true;  //delay calculation
                     }

                     NonstableSamples = 0;
                     // With the increment at the top of the while loop, the first sample examined
                     // is two after the jump.
                     i++;
                     //find end of step
                     while (i+2 < (MonitoringDRNoRecords-1))
                     {
                          // The loop condition keeps i + 1 below MonitoringDRNoRecords − 1, so the
                          // edge test's look-ahead stays inside the analysed records.
                          i++;
                          NonstableSamples++;               
                          //wait for settled PV
                          if (!RevIN)
                          {
                              // LowOvershootHeight tracks the highest PV so far and
                              // HighOvershootHeight the lowest; with RevIN both work on 100 − PV.
                              if (DataRecord[i].PV > LowOvershootHeight)
                              {
                                   LowOvershootHeight = DataRecord[i].PV;//rising step
                              }
                              if (DataRecord[i].PV < HighOvershootHeight)
                              {
                                   HighOvershootHeight = DataRecord[i].PV; //falling step
                              }
                          }
                          else
                          {
                              if ((100f-DataRecord[i].PV) > LowOvershootHeight)
                              {
                                   LowOvershootHeight = 100f-DataRecord[i].PV;//rising step
                              }
                              if ((100f-DataRecord[i].PV) < HighOvershootHeight)
                              {
                                   HighOvershootHeight = 100f-DataRecord[i].PV; //falling step
                              }
                          }
                          // wait
                          if (RiseDirectionInProgress)
                          {
                              // find overshoots
                              //detect overshoot
                              if ((DataRecord[i].PV - DataRecord[i].SP) > 0)
                              {
                                // Once PV first exceeds SP the overshoot window opens. From then
                                // on every sample counts but only positive error is summed, so
                                // samples back below SP lower the later mean.
                                OvershootInProgress = true;
                              }
                              if (OvershootInProgress)
                              {
                                if ((DataRecord[i].PV - DataRecord[i].SP) > 0)
                                {
                                    LocalErrorSum += DataRecord[i].PV - DataRecord[i].SP;
                                }
                                LocalErrorCount++;
                              }
                              // find max overshoot
                              if ((LowOvershootHeight - DataRecord[i].SP) > MaxOvershootRise)
                              {
                                  // MaxOvershootRise keeps the largest rise overshoot across all
                                  // steps, and OvershootRise only for this step. Overshoot is the
                                  // peak so far minus the current SP.
                                  MaxOvershootRise = (LowOvershootHeight - DataRecord[i].SP);
                              }
                              if ((LowOvershootHeight - DataRecord[i].SP) > OvershootRise)
                              {
                                  OvershootRise = (LowOvershootHeight - DataRecord[i].SP);
                              }

                              if ((SamplesPerPct * (LowOvershootHeight - DataRecord[i].SP)) > SMaxOvershootRise)
                              {
                                  SMaxOvershootRise =  (SamplesPerPct * (LowOvershootHeight - DataRecord[i].SP));
                              }
                              if ((SamplesPerPct*(LowOvershootHeight - DataRecord[i].SP)) > SOvershootRise)
                              {
                                  SOvershootRise = (SamplesPerPct * (LowOvershootHeight - DataRecord[i].SP));
                              }

                              // for any DP – align SP and PV
                              if (!RevIN)
                              {
                                // Dead time is taken at the first sample whose PV has left the
                                // pre-jump PV by more than 1 in the step's direction. Example:
                                // three sample intervals after the pre-jump sample at 200 ms each
                                // gives 0.6 s.
                                if (((DataRecord[i-1].PV - LowPVraw) > (1)) && RiseStep)
                                {
                                    RiseStep = false;
                                    DelayTime = ((i - 1 - StepStartRecord) * MonitoringSamplingTime) / 1000f; //[s]
                                }
                              }
                              else
                              {
                                  if (((LowPVraw - DataRecord[i - 1].PV) > 1) && RiseStep)
                                  {
                                      RiseStep = false;
                                      DelayTime = ((i - 1 - StepStartRecord) * MonitoringSamplingTime) / 1000f; //[s]
                                  }
                              }
                          }
                          else
                          {
                              // find falling overshoots
                              if ((DataRecord[i].SP - DataRecord[i].PV) > 0)
                              {
                                  // Mirror of the rise branch: PV below SP opens the window, and
                                  // overshoot is SP minus the lowest PV so far.
                                  OvershootInProgress = true;
                              }
                              if (OvershootInProgress)
                              {
                                if ((DataRecord[i].SP - DataRecord[i].PV) > 0)
                                {
                                    LocalErrorSum += DataRecord[i].SP - DataRecord[i].PV;
                                }
                                LocalErrorCount++;
                              }
                              if ((DataRecord[i].SP - HighOvershootHeight) > MaxOvershootFall)
                              {
                                  MaxOvershootFall = (DataRecord[i].SP - HighOvershootHeight);
                              }
                              if ((DataRecord[i].SP - HighOvershootHeight) > OvershootFall)
                              {
                                  OvershootFall = (DataRecord[i].SP - HighOvershootHeight);
                              }
                              if ((SamplesPerPct  * (DataRecord[i].SP - HighOvershootHeight)) > SMaxOvershootFall)
                              {
                                  SMaxOvershootFall = (SamplesPerPct * (DataRecord[i].SP - HighOvershootHeight));
                              }
                              if ((SamplesPerPct * (DataRecord[i].SP - HighOvershootHeight)) > SOvershootFall)
                              {
                                  SOvershootFall = SamplesPerPct * (DataRecord[i].SP - HighOvershootHeight);
                              }
                              // for any DP – align SP and PV
                              if (!RevIN)
                              {
                                // For a falling step without RevIN the PV must drop by more than
                                // 1; RevIN flips both directions.
                                if (((LowPVraw - DataRecord[i-1].PV) > (1f)) && RiseStep) //calculate delay-time for falling step
                                {
                                    RiseStep = false;
                                    DelayTime = ((i - 1 - StepStartRecord) * MonitoringSamplingTime) / 1000f; //[s]
                                }
                              }
                              else
                              {
                                  if (((DataRecord[i - 1].PV - LowPVraw) > (1f)) && RiseStep)
                                  {
                                      RiseStep = false;
                                      DelayTime = ((i - 1 - StepStartRecord) * MonitoringSamplingTime) / 1000f; //[s]
                                  }
                              }
                          }
                          //max delay search
                          if (DelayTime > MaxDelayTime)
                          {
                              // MaxDelayTime is the longest dead time over all steps; DelayTime
                              // stays 0 when PV never leaves the 1 % band.
                              MaxDelayTime = DelayTime;
                          }

                          // local stability test
                          if (i>1)
                          {
                               // Oscillation counter, summed over all steps. HighPVraw starts at
                               // the PV at the jump and then follows the latest extreme. A rise of
                               // more than 0.7 above it after a fall of more than 0.7 counts one
                               // reversal. Example: PV 50 → 49.2 (low swing, tracked value 49.2) →
                               // 50.1 (0.9 above) adds 1 to NonStability.
                               if (DataRecord[i].PV - HighPVraw > 0.7)
                               {
                                    //PV rose above remembered value by threshold
                                    HighOvershoot = true;
                                    if (LowOvershoot)
                                    {
                                         LowOvershoot = false;
                                         NonStability++;
                                    }
                               }
                               if (DataRecord[i].PV - HighPVraw < -0.7)
                               {
                                    //PV fell below remembered value by threshold
                                    LowOvershoot = true;
                                    if (HighOvershoot)
                                    {
                                         HighOvershoot = false;
                                    }
                               }

                               if ((HighOvershoot == true) && (DataRecord[i].PV > HighPVraw))
                               {
                                    HighPVraw = DataRecord[i].PV; //capture maximum
                               }

                               if ((LowOvershoot == true) && (DataRecord[i].PV < HighPVraw))
                               {
                                    HighPVraw = DataRecord[i].PV; //capture minimum
                               }
                           }

                          // edge of step detection
                          if (Math.Abs(DataRecord[i + 1].SP - DataRecord[i].SP) > LevelSensitivity)
                          {
                               // The next sample starts a new setpoint. If nothing overshot,
                               // LocalErrorCount is 0 and the float division gives NaN, which
                               // never compares greater, so MaxLocalAvgOvershoot stays as it was.
                               float LocalAvgOvershoot = LocalErrorSum / LocalErrorCount;
                               if (LocalAvgOvershoot>MaxLocalAvgOvershoot)
                               {
                                    MaxLocalAvgOvershoot = LocalAvgOvershoot;
                               }
                               LocalErrorSum = 0f;
                               LocalErrorCount = 0;
                               OvershootInProgress = false;
                               OvershootRise = 0f;
                               OvershootFall = 0f;
                               SOvershootRise = 0f;
                               SOvershootFall = 0f;
                               // Breaking here leaves i on the last sample of the step, so the
                               // outer loop's increment lands on the jump sample and detects it.
                               break;
                          }
                     } // i computing end

                     // sum of N osc period average
                     if (NonstableSamples>2)
                     {
                        // Steps with fewer than three examined samples add nothing to the error or
                        // overshoot averages.
                        if (i > 6)
                        {
                            // A record whose SP and PV are both zero is treated as empty and
                            // skipped.
                            if ((DataRecord[i - 1].SP != 0f) || (DataRecord[i - 1].PV != 0f))
                            {
                                // This local hides the public AvgError field inside this block;
                                // the field is set only after the scan, from AvgErrorSum.
                                float AvgError = 0f;
                                float AvgErrorLocal=0f;
                                for (int a = 1; a <= 5; a++)
                                {
                                    AvgError = AvgError + DataRecord[i - a].PV;
                                }
                                AvgError = AvgError / 5f;
                                // End error is the setpoint minus the mean of the five samples
                                // before index i. Example: SP 50 with those PVs averaging 49.4
                                // gives 0.6.
                                AvgErrorLocal = Math.Abs(DataRecord[i - 1].SP - AvgError);
                                if (RevIN)
                                {
                                    AvgErrorLocal = Math.Abs((100f - DataRecord[i - 1].SP) - AvgError);
                                }
                                AvgErrorSum += AvgErrorLocal;
                                
                                if (AvgErrorLocal > MaxError)
                                {
                                    MaxError = AvgErrorLocal;
                                }
                                AvgErrorCount++;
                            }
                        }

                        // The step's overshoot, in percent of step height, feeds either the rise
                        // or the fall average.
                        if (RiseDirectionInProgress)
                        {
                            AvgOvershootRiseSum += SOvershootRise;
                            AvgOvershootRiseCount++;
                        }
                        else
                        {
                            AvgOvershootFallSum += SOvershootFall;
                            AvgOvershootFallCount++;
                        }
                    
                    }

                    // Step gain error

                    StepHeighPV = Math.Abs(DataRecord[i].PV - HighPVperc);
                    // Step-gain error is the step height minus the PV change from just before the
                    // jump to sample i. Example: a 35 % jump with PV moving 33 gives 2.
                    // MinStepGainError starts at 0, so it keeps only negative values, where PV
                    // moved more than the step.
                    float StepGainError = StepHeight - StepHeighPV;
                    if ((DataRecord[i].SP != 0f)||(DataRecord[i].PV!=0f))
                    {
                        if (StepGainError< MinStepGainError)
                        {
                            MinStepGainError = StepGainError;
                        }
                        AvgStepGainError += StepGainError;
                        StepGainCounter++;
                    }
                }
            }

            // Mean over the steps counted in the scan.
            AvgStepGainError = AvgStepGainError / StepGainCounter;
            // data averaging
            if (AvgOvershootRiseCount > 0)
            {
                AvgOvershootRise = AvgOvershootRiseSum / AvgOvershootRiseCount;
            }

            if (AvgOvershootFallCount > 0)
            {
                AvgOvershootFall = AvgOvershootFallSum / AvgOvershootFallCount;
            }
            if (AvgErrorCount > 0)
            {
                AvgError = AvgErrorSum / AvgErrorCount;
            }
            // Calculate evaluation criterions
            MaxOvershoot = MaxOvershootFall;
            // MaxOvershoot and SMaxOvershoot take the larger of rise and fall; AvgOvershoot is the
            // plain mean of the two step-scaled averages.
            if (MaxOvershootRise> MaxOvershoot)
            {
                MaxOvershoot = MaxOvershootRise;
            }
            SMaxOvershoot = SMaxOvershootFall;
            if (SMaxOvershootRise> SMaxOvershoot)
            {
                SMaxOvershoot = SMaxOvershootRise;
            }
            AvgOvershoot =(AvgOvershootFall+ AvgOvershootRise) /2f;

            ErrorModuleInt = 0;
            ErrorSquareInt = 0;
            // Error integrals over the whole record, in percent-seconds: each sample adds its
            // error times the sampling time. Example: a 2 % error at 200 ms adds 0.4 to
            // ErrorModuleInt and 0.8 to ErrorSquareInt.
            for (int i = 0; i < MonitoringDRNoRecords; i++)
            {
                float ErrorReal;
                ErrorReal = DataRecord[i].SP - DataRecord[i].PV;
                if (RevIN)
                {
                    // The SP is mirrored only in non-empty records, so all-zero records still add
                    // nothing.
                    if ((DataRecord[i].SP != 0f)||(DataRecord[i].PV!=0f))
                    {
                        ErrorReal = (100f - DataRecord[i].SP) - DataRecord[i].PV;
                    }
                }
                ErrorModuleInt = ErrorModuleInt + (Math.Abs(ErrorReal) * MonitoringSamplingTime / 1000f);
                ErrorSquareInt = ErrorSquareInt + (ErrorReal * ErrorReal * MonitoringSamplingTime / 1000f);
            }
            // Reference integral for strokes of 30, 10, 40, 40 and 60 %, each using the speed for
            // its direction in TheoreticEMI.
            TheoreticErrorModuleInt = TheoreticEMI(30f, false) + TheoreticEMI(10f, true) + TheoreticEMI(40f, true)
                + TheoreticEMI(40f, true) + TheoreticEMI(60f, false);
        }
        
        /// <summary>
        /// Reference absolute-error integral for one stroke: 0.05 per percent plus
        /// stroke²/(2·speed), the area under an error that falls linearly from the stroke to zero
        /// at that speed. Rising strokes use ChargeSpeed, falling ones DisChargeSpeed. Example: a
        /// 40 % rise at charge speed 20 gives 2 + 1600/20/2 = 42.
        /// </summary>
        private float TheoreticEMI(float Stroke,bool RiseDirection)
        {
            float EMI = 0f;
            if (RiseDirection)
            {
                EMI = 0.05f * Stroke + Stroke * Stroke / ChargeSpeed / 2f;
            }
            else
            {
                EMI = 0.05f * Stroke + Stroke * Stroke / DisChargeSpeed / 2f;
            }
            return EMI;
        }

        /// <summary>
        /// Scales Kp by the multiplier and keeps it between a quarter and four times the
        /// theoretical Kp, and at most 20. The result is applied only if it differs from the
        /// current Kp by at least 8 %, and the return value says whether Kp changed. Example: Kp 2,
        /// theoretical 2, multiplier 1.05 gives 2.1, inside 1.84–2.16, so false; multiplier 1.5
        /// gives 3, which is stored.
        /// </summary>
        public bool KpChange (float multiplier)
        {
            float NewKpValue = PIDParam.Kp * multiplier;
            if (NewKpValue > (TheoreticPIDParam.Kp * 4f))
            {
                NewKpValue = (TheoreticPIDParam.Kp * 4f);
            }
            if (NewKpValue < (TheoreticPIDParam.Kp / 4f))
            {
                NewKpValue = (TheoreticPIDParam.Kp / 4f);
            }
            if (NewKpValue > 20f) //absolute maximum gain
            {
                NewKpValue = 20f;
            }
            // Both limits are strict, so a result exactly 8 % away counts as a change. A clamped
            // value that lands near the current Kp reports false.
            if ((NewKpValue < (1.08f * PIDParam.Kp)) && (NewKpValue > (PIDParam.Kp * 0.92f)))
            {
                return false; //not changed
            }
            else
            {
                PIDParam.Kp = NewKpValue;
            }
            return true;

        }

        /// <summary>
        /// Same scheme as KpChange, with a band of 1/2.5 to 2.5 times the theoretical Ti, a maximum
        /// of 80 and a 10 % dead band. Example: Ti 40, theoretical 40, multiplier 0.5 gives 20,
        /// above the floor of 16, so Ti becomes 20 and true is returned.
        /// </summary>
        public bool TiChange(float multiplier)
        {
            float NewTiValue = PIDParam.Ti * multiplier;
            if (NewTiValue > (TheoreticPIDParam.Ti * 2.5f))
            {
                NewTiValue = (TheoreticPIDParam.Ti * 2.5f);
            }
            if (NewTiValue < (TheoreticPIDParam.Ti / 2.5f))
            {
                NewTiValue = (TheoreticPIDParam.Ti / 2.5f);
            }
            if (NewTiValue > 80f) //absolute maximum Ti
            {
                NewTiValue = 80f;
            }

            if ((NewTiValue < (1.1f * PIDParam.Ti)) && (NewTiValue > (PIDParam.Ti * 0.9f)))
            {
                return false; //not changed
            }

            PIDParam.Ti = NewTiValue;
            return true;

        }

        /// <summary>
        /// Classes returned by StabilityResult; TuningStep5 and the fuzzy step use them.
        /// </summary>
        public enum Stability : byte
        {
            Stable=1,
            Limit=2,
            Unstable=3
        }

        /// <summary>
        /// Maps the reversal count: up to 4 is Stable, above 4 up to 6 is Limit, anything higher is
        /// Unstable.
        /// </summary>
        public AutoTuning.Stability StabilityResult()
        {
            if (NonStability<=4)
            {
                return AutoTuning.Stability.Stable;
            }
            else if ((NonStability > 4) && (NonStability <= 6))
            {
                return AutoTuning.Stability.Limit;
            }
            else
            {
                return AutoTuning.Stability.Unstable;
            }
        }

        /// <summary>
        /// Decides the next move after a scored test and returns 0 for another step, 1 for finished
        /// and 2 for finished without success. It first sets TfGhost from the slower speed and
        /// firmware revision, scaled by the dynamic criterion and clamped. It then asks the fuzzy
        /// logic whether the scores are acceptable: acceptance after earlier passes ends tuning,
        /// while on the first pass it still asks for one more step. On rejection the fuzzy
        /// multipliers are applied to Kp and Ti, unless earlier passes exist and the loop is not
        /// unstable.
        /// </summary>
        private int TuningStep5(DynamicCriterions DynamicCriterion)
        {
            int End = 2; //0 - next tuning step, 1 - tuning end, 2 - tuning end without success
            TuningFuzzyLogic Tuning = new TuningFuzzyLogic();

            //Original Tm/Tf=2
            if (ApisSoftwareRevision < 2)
            {
                // Example: revision 5 and a slower speed of 20 give 160/20 = 8, doubled to 16 for
                // Standard. From revision 17, a speed of 10 gives 10.7 + 10.72 = 21.42, while Fast
                // replaces it with 0.3 + 110/10 = 11.3.
                PIDParam.TfGhost = 27 / ActuatorMinSpeed;
            }
            else if (ApisSoftwareRevision < 17)
            {
                PIDParam.TfGhost = 160 / ActuatorMinSpeed;
            }
            else
            {
                if (ActuatorMinSpeed > 20f)
                {
                    PIDParam.TfGhost = 320 / ActuatorMinSpeed;
                }
                else
                {
                    PIDParam.TfGhost = 10.7f+(107.2f / ActuatorMinSpeed);
                }
            }
            // Before revision 17, Gentle quadruples, Standard doubles and Fast keeps the base.
            // From 17 on the factors halve, and Fast uses its own formula.
            if (ApisSoftwareRevision < 17)
            {
                switch (DynamicCriterion)
                {
                    case DynamicCriterions.Standard: PIDParam.TfGhost *= 2f; break;
                    case DynamicCriterions.Gentle: PIDParam.TfGhost *= 4f; break;
                    case DynamicCriterions.Fast: PIDParam.TfGhost *= 1f; break;
                }
            }
            else
            {
                switch (DynamicCriterion)
                {
                    case DynamicCriterions.Standard: PIDParam.TfGhost *= 1f; break;
                    case DynamicCriterions.Gentle: PIDParam.TfGhost *= 2f; break;
                    case DynamicCriterions.Fast: PIDParam.TfGhost = 0.3f + 110f / ActuatorMinSpeed; break;
                }
            }

            // Clamped to 0.01–10 before revision 2 and to 0.01–100 after.
            if (ApisSoftwareRevision < 2)
            {
                if (PIDParam.TfGhost > 10f)
                {
                    PIDParam.TfGhost = 10f;
                }
                if (PIDParam.TfGhost < 0.01)
                {
                    PIDParam.TfGhost = 0.01f;
                }
            }
            else
            {
                if (PIDParam.TfGhost > 100f)
                {
                    PIDParam.TfGhost = 100f;
                }
                if (PIDParam.TfGhost < 0.01)
                {
                    PIDParam.TfGhost = 0.01f;
                }

            }


                // The fuzzy call receives the two achieved flags in PIDParam by reference and
                // exposes KpMul and TiMul for the correction below.
                if (Tuning.TuningStepCalculate(StabilityResult(), ActuatorMaxSpeed,
            MaxError, AvgStepGainError, MaxOvershoot, MaxLocalAvgOvershoot, ref PIDParam.OvershootTiAchieved, ref PIDParam.NonstableGainAchieved) == true)
            {
                if (PIDParam.TuningStepsNo > 0)
                {
                    End = 1;
                }
                else
                {
                    End = 0;
                }
            }
            else
            {
                // Both branches start from End = 2. After earlier passes, a rejection that is not
                // unstable ends without touching Kp or Ti; otherwise a change to either one turns
                // the result into another step.
                if ((PIDParam.TuningStepsNo > 0) && (StabilityResult() != Stability.Unstable))
                {
                    End = 2;
                }
                else
                {
                    End = 2;
                    // Both calls always run because they are separate ifs; End becomes 0 if either
                    // value moved.
                    if (KpChange((float)Tuning.KpMul) == true)
                    {
                        End = 0;
                    }

                    if (TiChange((float)Tuning.TiMul) == true)
                    {
                        End = 0;
                    }
                }
            }

            // Counts this pass before the Tf check. An Unstable result takes the count back, so
            // unstable passes do not count as earlier passes in the rules above.
            PIDParam.TuningStepsNo++;
            // Tf for stable and overdamped
            if (PIDParam.TuningStepsNo>0)
            {
                if (StabilityResult()!=Stability.Unstable)
                {
                      // A Tf at or below 0.01 is replaced by TfGhost when the loop is not
                      // unstable. This forces another step even if the fuzzy logic accepted.
                      if (PIDParam.Tf <= 0.01)
                      {
                            PIDParam.Tf = PIDParam.TfGhost;
                            End = 0;
                      }
                }else
                {
                    PIDParam.TuningStepsNo--;
                }
            }
            return End;
        }
    }
}
