/*
 * Runs a stepped pressure calibration on an ApisDevice. A 100 ms Xamarin timer paces a Java worker
 * thread through 19 steps, and the two share TimerTick and TimerRecurring as plain fields. After
 * monitoring starts, each step reads the position reached and writes the next PressA/PressB pair
 * from a 16-row table. At the last step the worker stops itself and requests the recorded data.
 * When the device reports that data ready, ResultsCalculate picks a pair from the position drops,
 * the pair is written and TestOK is raised. Stop, the external abort event or the progress view
 * ends the loop early and raises FunctionStopped instead.
 */
using System;
using System.Linq;
using System.Threading;
using Hart;
using Hart.TalbeRa;
using Plugin.Toast;
using Xamarin.Forms;


namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    /// <summary>
    /// Carries the pair that SetPressAPressBWithEvent has just written successfully.
    /// </summary>
    public class PressAB_UpdatedArgs : EventArgs
    {
        public float PressA;
        public float PressB;
    }


    public class PressureTun2 : IPressureTune
    {
        public delegate bool MonitoringStartDel(ushort DRNoRecords, ushort DRSamplingTime, bool ProgressView);
        /// <summary>
        /// Bound in the constructor to device methods, so the step machine reaches the device only
        /// through these delegates.
        /// </summary>
        private MonitoringStartDel MonitoringStart;


        public delegate void MonitoringDel(ushort DRNoRecords, ushort DRSamplingTime, bool ProgressView);
        private MonitoringDel MonitoringRead;
        
        
        public delegate float ReadPositionDel();
        private ReadPositionDel ReadPosition;

        public delegate bool SetPressAPressBDel(float PressA, float PressB);
        /// <summary>
        /// Points at SetPressAPressBWithEvent, so each pressure write here also raises
        /// PressAB_Updated when the device accepts it.
        /// </summary>
        private SetPressAPressBDel SetPressAPressB;

        private const float SamplingTime = 0.08f;  //80ms




        private int LpTimes;

        Java.Lang.Thread myThread;
        ManualResetEvent initEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by Stop. myThreadRun polls it with a zero timeout on every pass, so setting it ends
        /// the loop within one pass.
        /// </summary>
        ManualResetEvent abortEvent = new ManualResetEvent(false);
        /// <summary>
        /// Supplied by the caller. Setting it ends the worker loop as Stop would, and
        /// FunctionStopped follows.
        /// </summary>
        ManualResetEvent ExternalAbortEvent;

        public delegate bool BoolDel();

        public delegate bool SetPositionDel(float position);
        private SetPositionDel SetPosition;

        /// <summary>
        /// State of the step machine in myThreadRun: 1 and 2 wait, 3 starts monitoring, 4 to 18
        /// record a row and write the next, and 19 finishes. It advances by one on every tick.
        /// </summary>
        private int StepOfTest;



        private int StepTime = 1000;

        /// <summary>
        /// TimerLp counts 100 ms timer calls. TimerTick is set by the timer and cleared by the
        /// worker. TimerRecurring is returned to Xamarin to keep the timer running or cancel it.
        /// </summary>
        private int TimerLp;
        private bool TimerTick;
        private bool TimerRecurring;

        private int MonitoringDRNoRecords = 200;
        private ushort MonitoringSamplingTime;

        Common.ApisDevice APIS;

        private Common.IProgressView progressWindow;


        
        /// <summary>
        /// One table row: the pair written, the position read one step or more after writing it,
        /// and the drop in position from the previous row.
        /// </summary>
        public struct PressCalibResultsStruct
        {
            public float PressA;
            public float PressB;

            public float StepPosition;

            /// <summary>
            /// Filled only by ResultsCalculate. It is 0 when the position rose or stayed the same.
            /// </summary>
            public float StepDeltaPV;
        }

        public class PressCalibResultsClass
        {
            public PressCalibResultsStruct[] Results;
            public PressCalibResultsStruct OptimalCalibResults;

            public PressCalibResultsClass()
            {
                // PressB rises strictly and PressA never falls from row to row; ResultsCalculate
                // interpolates between neighbouring rows in this order.
                Results = new PressCalibResultsStruct[16];

                Results[0].PressB = 2;
                Results[0].PressA = 2;
                
                Results[1].PressB = 5;
                Results[1].PressA = 2;

                Results[2].PressB = 10;
                Results[2].PressA = 3;

                Results[3].PressB = 15;
                Results[3].PressA = 3;

                Results[4].PressB = 20;
                Results[4].PressA = 4;

                Results[5].PressB = 25;
                Results[5].PressA = 5;

                Results[6].PressB = 30;
                Results[6].PressA = 5;

                Results[7].PressB = 35;
                Results[7].PressA = 6;

                Results[8].PressB = 40;
                Results[8].PressA = 7;

                Results[9].PressB = 45;
                Results[9].PressA = 7;

                Results[10].PressB = 50;
                Results[10].PressA = 8;



                Results[11].PressB = 55;
                Results[11].PressA = 9;

                Results[12].PressB = 60;
                Results[12].PressA = 10;

                Results[13].PressB = 65;
                Results[13].PressA = 11;

                Results[14].PressB = 75;
                Results[14].PressA = 12;

                Results[15].PressB = 85;
                Results[15].PressA = 14;

            }

        }


        public PressCalibResultsClass PressCalibResults = new PressCalibResultsClass();


        public event EventHandler<EventArgs> TestOK;
        public event EventHandler<EventArgs> TestFailure;
        public event EventHandler<EventArgs> FunctionStopped;

        public event EventHandler<PressAB_UpdatedArgs> PressAB_Updated;


        private void RaiseEvent(EventHandler<EventArgs> e)
        {

            if (e != null)
            {
                EventArgs args = new EventArgs();
                e(this, args);
            }



        }

        /// <summary>
        /// Sets TimerTick once every StepTime/100 - 1 calls. With StepTime 3600 that is every 35
        /// calls, about 3.5 s. Each call also adds 1000000/(19*StepTime) in integer maths to the
        /// progress bar, which is 14 for StepTime 3600. Over 19 steps this roughly fills the 0 to
        /// 10000 range the worker sets. Returning false cancels the timer.
        /// </summary>
        private bool myTimer_Elapsed()
        {
            if (++TimerLp >= (StepTime/100) - 1)
            {
                TimerLp = 0;
                TimerTick = true;
            }   
            if (((progressWindow != null)))
            {
                progressWindow.Increment((1000000 / (19 * StepTime)));
            }
            return TimerRecurring;
        }


        /// <summary>
        /// Builds a new object on each call, so callers can change it freely. Its pressure pair
        /// equals the first table row.
        /// </summary>
        public static Common.ApisDevice.ControllerParameters StartPIDParameters()
        {
            return new Common.ApisDevice.ControllerParameters()
            {
                Kp = 0.6f,
                Ti = 100f,
                Td = 0.03f,
                Tf = 0.01f,
                PressA = 2f,
                PressB = 2f
            };
        }


        /// <summary>
        /// StepTime = 1600 + 20000/ChargeSpeed ms, the sampling time is StepTime/16 with a floor of
        /// 10, and the record count covers 16 steps plus 5. For ChargeSpeed 10 this gives StepTime
        /// 3600, sampling 225 and records 5 + 16*3600/225 = 261.
        /// </summary>
        public PressureTun2(Common.ApisDevice Apis, float  ChargeSpeed, float DisChargeSpeed, Common.IProgressView progressView, ManualResetEvent abortEvent)
        {
            APIS = Apis;
            progressWindow = progressView;
            ExternalAbortEvent = abortEvent;
            ReadPosition = new ReadPositionDel(Apis.ReadPosition);

            MonitoringStart = new MonitoringStartDel(Apis.MonitoringStart);
            MonitoringRead = new MonitoringDel(Apis.MonitoringReadFast);

            SetPosition = new SetPositionDel(Apis.SetFixedPosition);

            SetPressAPressB_Base = new SetPressAPressBDel(Apis.PressABSettingsWrite);
            SetPressAPressB = new SetPressAPressBDel(SetPressAPressBWithEvent);

            StepTime = 1600 + (int)(20000 / ChargeSpeed);


            MonitoringSamplingTime = (ushort)(StepTime / 16);

            if (MonitoringSamplingTime < 10) MonitoringSamplingTime = 10;

            MonitoringDRNoRecords = 5 + (16 * StepTime / MonitoringSamplingTime);

        }

        /// <summary>
        /// The first pair is written before the worker starts, and TimerTick is preset so the
        /// worker takes step 1 at once. The progress view must not be null, since SetText is called
        /// on it directly.
        /// </summary>
        public void Start()
        {
            initEvent.Set();
            abortEvent.Reset();
            progressWindow.SetText(AppResources.PressTuning);
            SetPressAPressB(PressCalibResults.Results[0].PressA, PressCalibResults.Results[0].PressB);
            StepOfTest = 1;
            TimerTick = true;
            myThread = new Java.Lang.Thread(myThreadRun);
            myThread.Start();
            TimerRecurring = true;
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(100), myTimer_Elapsed);
        }



        /// <summary>
        /// PressAB_Updated is raised only when the device write returns true.
        /// </summary>
        private bool SetPressAPressBWithEvent(float pressA, float pressB)
        {
            bool ret = SetPressAPressB_Base(pressA, pressB);
            if (ret) PressAB_Updated(this, new PressAB_UpdatedArgs()
            {
                PressA = pressA,
                PressB = pressB
            });
            return ret;
        }



        private int ThreadResult;
        private SetPressAPressBDel SetPressAPressB_Base;


        /// <summary>
        /// Spins until a progress view exists, then checks the three abort sources on every pass.
        /// It loops continuously between ticks and runs one step per tick.
        /// </summary>
        private void myThreadRun()
        {
            ThreadResult = 0;
            while (progressWindow == null) ;
            progressWindow.Begin();

            progressWindow.SetText(AppResources.PressTuning);
            progressWindow.SetRange(0, 10000);

            while (!abortEvent.WaitOne(0)&&
                   !ExternalAbortEvent.WaitOne(0) &&
                   !progressWindow.IsAborting())
            {
                if (TimerTick)
                {
                    // Cleared before the step runs, so a tick arriving during a slow device call
                    // is kept for the next pass; several ticks in one pass collapse into one.
                    TimerTick = false;
                    switch (StepOfTest)
                    {
                        case 1:
                            break;
                        case 2:
                            break;
                        case 3:
                            // Monitoring starts one step before the first position is read.
                            MonitoringStart(800, MonitoringSamplingTime, false);
                            break;
                        case 4:
                            // Steps 4 to 18 repeat one pattern: store the position into
                            // Results[step-4], then write pair step-3. Each pair therefore acts
                            // for one StepTime before its position is read.
                            PressCalibResults.Results[0].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[1].PressA, PressCalibResults.Results[1].PressB);
                            break;
                        case 5:
                            PressCalibResults.Results[1].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[2].PressA, PressCalibResults.Results[2].PressB);
                            break;
                        case 6:
                            PressCalibResults.Results[2].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[3].PressA, PressCalibResults.Results[3].PressB);
                            break;
                        case 7:
                            PressCalibResults.Results[3].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[4].PressA, PressCalibResults.Results[4].PressB);
                            break;
                        case 8:
                            PressCalibResults.Results[4].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[5].PressA, PressCalibResults.Results[5].PressB);
                            break;
                        case 9:
                            PressCalibResults.Results[5].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[6].PressA, PressCalibResults.Results[6].PressB);
                            break;
                        case 10:
                            PressCalibResults.Results[6].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[7].PressA, PressCalibResults.Results[7].PressB);
                            break;
                        case 11:
                            PressCalibResults.Results[7].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[8].PressA, PressCalibResults.Results[8].PressB);
                            break;
                        case 12:
                            PressCalibResults.Results[8].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[9].PressA, PressCalibResults.Results[9].PressB);
                            break;
                        case 13:
                            PressCalibResults.Results[9].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[10].PressA, PressCalibResults.Results[10].PressB);
                            break;
                        case 14:
                            PressCalibResults.Results[10].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[11].PressA, PressCalibResults.Results[11].PressB);
                            break;
                        case 15:
                            PressCalibResults.Results[11].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[12].PressA, PressCalibResults.Results[12].PressB);
                            break;
                        case 16:
                            PressCalibResults.Results[12].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[13].PressA, PressCalibResults.Results[13].PressB);
                            break;
                        case 17:
                            PressCalibResults.Results[13].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[14].PressA, PressCalibResults.Results[14].PressB);
                            break;
                        case 18:
                            PressCalibResults.Results[14].StepPosition = ReadPosition();
                            SetPressAPressB(PressCalibResults.Results[15].PressA, PressCalibResults.Results[15].PressB);
                            break;
                        case 19:
                            PressCalibResults.Results[15].StepPosition = ReadPosition();
                            if (!abortEvent.WaitOne(0))
                            {
                                if (progressWindow != null) progressWindow.SetText(AppResources.DataRead);
                                // Stop sets abortEvent, so the loop ends after this pass. Stop
                                // also resets ThreadResult to 0, so ThreadResult must be set to 1
                                // after it; otherwise FunctionStopped would fire on a finished
                                // run.
                                Stop();
                                ThreadResult = 1;
                                // Subscribed before MonitoringRead, so a ready notification raised
                                // during or after the read reaches the handler.
                                APIS.OnDataRecordFullReady += APIS_OnDataRecordFullReady;
                                MonitoringRead((ushort)MonitoringDRNoRecords, MonitoringSamplingTime, false);
                            }
                            else
                            {
                                ThreadResult = 0;
                            }
                            break;
                        default:
                            break;
                    }
                    StepOfTest++;
                }

            }

            // FunctionStopped fires only when the run did not reach the data read.
            TimerRecurring = false;
            if (progressWindow != null)  progressWindow.End();

            if (ThreadResult == 0) RaiseEvent(FunctionStopped);
        }



        /// <summary>
        /// Called from outside or by the worker itself. It leaves ThreadResult at 0, so the worker
        /// raises FunctionStopped unless it sets 1 afterwards.
        /// </summary>
        public void Stop()
        {
            ThreadResult = 0;
            initEvent.Reset();
            abortEvent.Set();
            TimerRecurring = false;
            if (progressWindow != null) progressWindow.End();
        }

        /// <summary>
        /// Unsubscribes first, so one finished run triggers only one calculation, one write and one
        /// TestOK.
        /// </summary>
        private void APIS_OnDataRecordFullReady(object sender, EventArgs e)
        {
            APIS.OnDataRecordFullReady -= APIS_OnDataRecordFullReady;

            ResultsCalculate();

            SetPressAPressB(PressCalibResults.OptimalCalibResults.PressA,
                PressCalibResults.OptimalCalibResults.PressB);

            RaiseEvent(TestOK);
        }

        /// <summary>
        /// Scans from row 15 downward for the first row whose drop exceeds 2 while a neighbour also
        /// drops. The result is built from the row before it. Example: a break at row 5, with row 6
        /// dropping 0.75, gives ratio 0.5. Interpolating rows 3 and 4 then yields A 3.5, B 17.5,
        /// and pressPart 1.75 gives A 5.25, B 12.25.
        /// </summary>
        public void ResultsCalculate()
        {
            PressCalibResultsStruct[] steps = PressCalibResults.Results;
            float deltaRatio = 1f;

            for (int step = 1; step < 16; step++)
            {
                float delta = steps[step].StepPosition - steps[step - 1].StepPosition;
                // A rising position counts as no drop, so StepDeltaPV is never negative.
                if (delta > 0f) delta = 0f;
                steps[step].StepDeltaPV = Math.Abs(delta);
            }

            // Fallback used when no row qualifies. The loop then ends without a return inside it,
            // so the final shaping is not applied.
            PressCalibResults.OptimalCalibResults.PressA = 15f;
            PressCalibResults.OptimalCalibResults.PressB = 15f;

            bool breakPointFound = false;
            for (int step = 15; step > 0; step--)
            {
                // Edge rows check their single neighbour. Inner rows need the row below to drop
                // more than 1.2 or the row above more than 1.
                if (steps[step].StepDeltaPV > 2f)
                {
                    if (step == 1)
                    {
                        breakPointFound |= steps[2].StepDeltaPV > 1f;
                    }
                    else if (step == 15)
                    {
                        breakPointFound |= steps[14].StepDeltaPV > 1.2f;
                    }
                    else
                    {
                        breakPointFound |= steps[step - 1].StepDeltaPV > 1.2f || steps[step + 1].StepDeltaPV > 1f;
                    }
                }

                if (!breakPointFound) continue;

                // Copies the whole row, position included, and then adjusts only its pressures.
                PressCalibResults.OptimalCalibResults = steps[step - 1];
                if (step > 1 && step < 15)
                {
                    // The row above's drop over 1.5, capped at 1, sets how far the pair moves from
                    // row step-2 toward row step-1. A zero drop above keeps row step-2's
                    // pressures.
                    deltaRatio = Math.Min(steps[step + 1].StepDeltaPV / 1.5f, 1f);
                    PressCalibResults.OptimalCalibResults.PressA = steps[step - 2].PressA + deltaRatio * (steps[step - 1].PressA - steps[step - 2].PressA);
                    PressCalibResults.OptimalCalibResults.PressB = steps[step - 2].PressB + deltaRatio * (steps[step - 1].PressB - steps[step - 2].PressB);
                }

                // PressA rises by one eighth of the gap, and PressB is placed four eighths above
                // the new PressA, which halves the gap.
                float pressPart = (PressCalibResults.OptimalCalibResults.PressB - PressCalibResults.OptimalCalibResults.PressA) / 8f;
                PressCalibResults.OptimalCalibResults.PressA += pressPart;
                PressCalibResults.OptimalCalibResults.PressB = PressCalibResults.OptimalCalibResults.PressA + pressPart * 4f;
                return;
            }
        }
    }
}
