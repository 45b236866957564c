/*
 * Tunes a device's two pressure settings, PressA and PressB, by stepping them one unit at a time
 * and watching the position reading for a move. Start writes both pressures at PressMax, starts a
 * Java worker thread on myThreadRun and starts a 100 ms Xamarin timer whose callback sets
 * TimerTick once per StepTime; the thread acts only on those ticks. The thread finds which way the
 * position drifts, lowers one pressure until the position moves more than 5, then raises the other
 * from PressMin until it moves more than 7, and stores the pair in PressCalibResults. Stop ends
 * both the thread loop and the timer.
 */
using System;

using System.Threading;
using Xamarin.Forms;
using TimeLib;

using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class PressureTun4 : IPressureTune
    {
        public event EventHandler<EventArgs> TestOK;
        public event EventHandler<EventArgs> TestFailure;
        public event EventHandler<EventArgs> FunctionStopped;
        public event EventHandler<PressAB_UpdatedArgs> PressAB_Updated;

        /// <summary>
        /// The handler is passed in as a value, so the null check and the call see the same
        /// delegate; with no handler attached nothing happens.
        /// </summary>
        void RaiseEvent(EventHandler<EventArgs> e)
        {
            if (e != null)
            {
                EventArgs args = new EventArgs();
                e(this, args);
            }
        }


        /// <summary>
        /// Delegate shapes matching the device methods that the constructor binds, so the tuning
        /// loop calls the device only through these fields.
        /// </summary>
        public delegate float ReadPositionDel();
        public delegate bool SetPositionDel(float position);
        public delegate bool SetPressAPressBDel(float PressA, float PressB);
        
        /// <summary>
        /// Limits for device software revisions below 31; the constructor and StartPIDParameters
        /// both switch on that same revision number.
        /// </summary>
        public const float PressMaxOld = 65F;
        public const float PressMinOld = 5F;


        public const float PressMaxNew = 75F;
        public const float PressMinNew = 0F;

        /// <summary>
        /// Used only to size the progress increment; the tuning loop itself changes pressures with
        /// ++ and --, which is also 1.
        /// </summary>
        public const float DeltaPress = 1F;
        /// <summary>
        /// Set by the constructor from the revision; a working pressure falling below it in the
        /// first phase, or phase 2 starting point, uses this value.
        /// </summary>
        public float PressMin;
        int LpTimes;


        ReadPositionDel ReadPosition;
        SetPositionDel SetPosition;
        SetPressAPressBDel SetPressAPressB;
        /// <summary>
        /// Raw device write; SetPressAPressB wraps it so that each successful write also raises
        /// PressAB_Updated.
        /// </summary>
        SetPressAPressBDel SetPressAPressB_Base;
        Func<bool> SetPressBias;
        /// <summary>
        /// Chooses the pressure range (threshold 31) and whether SetPressBias is called (revision
        /// 23 and above).
        /// </summary>
        byte ApisSoftwareRevision;
        

        ManualResetEvent initEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by Stop and polled by the worker loop each pass; ExternalAbortEvent belongs to the
        /// caller and is polled the same way.
        /// </summary>
        ManualResetEvent abortEvent = new ManualResetEvent(false);
        Java.Lang.Thread myThread;
        ManualResetEvent ExternalAbortEvent;

        /// <summary>
        /// Time between tuning steps in ms; the constructor replaces it with 1000 + 5000 /
        /// ChargeSpeed, e.g. ChargeSpeed 10 gives 1500.
        /// </summary>
        int StepTime = 1000; //ms

        public class PressCalibResultsClass
        {
            public PressCalibResultsStruct OptimalCalibResults;
            public PressCalibResultsClass()
            {
            }
        }
        /// <summary>
        /// Filled with the chosen pair just before TestOK is raised, so handlers can read it.
        /// </summary>
        public PressCalibResultsClass PressCalibResults = new PressCalibResultsClass();

        public struct PressCalibResultsStruct
        {
            public float PressA;
            public float PressB;
        }

        public float PressMax = PressMaxNew;

        /// <summary>
        /// Counts ticks from 1: step 1 records the start position, step 2 only lets the position
        /// move, step 3 decides the direction, and from 3 on the tuning phases run.
        /// </summary>
        int StepOfTest;
        int TimerLp = 0;
        bool TimerTick = false;
        bool TimerRecurring = false;

        /// <summary>
        /// Called every 100 ms by Device.StartTimer; after StepTime / 100 - 1 calls it sets
        /// TimerTick and restarts the count, so StepTime 1500 gives a tick every 14 calls, about
        /// 1.4 s. Returning false, once Stop clears TimerRecurring, makes Xamarin stop calling it.
        /// </summary>
        bool myTimer_Elapsed()
        {
            TimerLp++;
            if (TimerLp >= (StepTime / 100) - 1)
            {
                TimerLp = 0;
                TimerTick = true;
            }
            return TimerRecurring;
        }

        /// <summary>
        /// Builds starting controller settings with fixed gains and both pressures at the top of
        /// the range for the given revision: 65 below revision 31, 75 from 31 on, matching the
        /// PressMax the constructor picks.
        /// </summary>
        public static Common.ApisDevice.ControllerParameters StartPIDParameters(byte ApisSoftwareRevision)
        {
            Common.ApisDevice.ControllerParameters tempParameters = new Common.ApisDevice.ControllerParameters();
            tempParameters.Kp = 0.1F;
            tempParameters.Ti = 0F;
            
            
            
            tempParameters.Td = 0.01F;
            tempParameters.Tf = 0.01F;
            if (ApisSoftwareRevision < 31)
            {
                tempParameters.PressA = PressMaxOld;
                tempParameters.PressB = PressMaxOld;
            }
            else
            {
                tempParameters.PressA = PressMaxNew;
                tempParameters.PressB = PressMaxNew;
            }
            return tempParameters;
        }

        /// <summary>
        /// A failed write returns false and raises nothing, so PressAB_Updated only ever reports
        /// values the device accepted.
        /// </summary>
        bool SetPressAPressBWithEvent(float pressA, float pressB)
        {
            bool result = SetPressAPressB_Base(pressA, pressB);
            if (result)
            {
                PressAB_Updated(this, new PressAB_UpdatedArgs { PressA = pressA, PressB = pressB });
            }
            return result;
        }

        Common.IProgressView progressWindow;

        /// <summary>
        /// Binds the device methods to delegates and picks PressMax and PressMin by software
        /// revision. A higher ChargeSpeed shortens StepTime toward 1000 ms, so slower charging gets
        /// more time per step.
        /// </summary>
        public PressureTun4(Common.ApisDevice Apis, float ChargeSpeed, Common.IProgressView progressView, ManualResetEvent abortEvent)
        {
            progressWindow = progressView;
            ExternalAbortEvent = abortEvent;
            ReadPosition = Apis.ReadPosition;
            SetPosition = Apis.SetFixedPosition;
            SetPressAPressB_Base = Apis.PressABSettingsWrite;
            SetPressAPressB = SetPressAPressBWithEvent;
            SetPressBias = Apis.SetPressBiasNow;

            ApisSoftwareRevision = Apis.SoftwareRevision;
            if (ApisSoftwareRevision < 31)
            {
                PressMax = PressMaxOld;
                PressMin = PressMinOld;
                
            }
            else
            {
                PressMax = PressMaxNew;
                PressMin = PressMinNew;
                
            }
            StepTime = 1000 + (int)(5000F / (ChargeSpeed));
        }

        public void Start()
        {
            initEvent.Set();
            abortEvent.Reset();
            ProgressViewStart();
                
            // Both pressures start at the top of the range; the first phase counts one of them
            // down from here.
            SetPressAPressB(PressMax, PressMax);

            StepOfTest = 1;
            // Lets the worker act on its first pass instead of waiting a full step for the timer.
            TimerTick = true;
            myThread = new Java.Lang.Thread(myThreadRun);
            myThread.Start();
            // TimerRecurring is true before the timer starts, so the first callback keeps the
            // timer running.
            TimerRecurring = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(100), myTimer_Elapsed);
        }

        private void ProgressViewStart()
        {
            progressWindow.SetText(AppResources.PressTuning);
        }
        int ThreadResult;

        void myThreadRun()
        {
            // 0 means the run ended without success; only the success path sets 1, which
            // suppresses FunctionStopped after the loop.
            ThreadResult = 0;
            while (progressWindow == null) { }
            {
                progressWindow.Begin();
                progressWindow.SetText(AppResources.PressTuning);
                // Each tick adds a share of 10000, so the bar fills over roughly the number of
                // steps a full sweep of the range would need.
                progressWindow.SetRange(0, 10000);
                
                // Working pressures, starting at PressMax to match the write in Start; OptPressA
                // and OptPressB default to 40 until a result is found.
                float TempPressA = PressMax;
                float TempPressB = PressMax;
                float OptPressA, OptPressB;
                OptPressA = 40F;
                OptPressB = 40F;
                // Hold the pressure at which the first phase saw the position move; phase 2 pairs
                // it with the other pressure.
                float optP1, optP3;
                optP1 = 40F;
                optP3 = 40F;
                float CurrentPosition, Start, EndPosition, LastPosition;
                Start = 0F;
                EndPosition = 0F;
                LastPosition = 0F;
                CurrentPosition = 0;
                // DecDir is the phase: 1 lowers a pressure, 2 raises the other. DecLimit counts
                // settled ticks still needed before Start is taken as the reference position.
                byte DecDir = 0;
                bool DirectionMax = false;
                int DecLimit = 0; 

                // Moves the position to mid range, so the drift direction can be judged from
                // either side.
                SetPosition(50F);

                while ((!abortEvent.WaitOne(0)) && (!ExternalAbortEvent.WaitOne(0)) && (!progressWindow.IsAborting()))
                {
                   
                    if (TimerTick)
                    {
                        TimerTick = false;
                        
                        if (progressWindow != null)
                        {
                            // With range 75 to 0: 75 / 1 = 75, 10 + 1.5 * 75 = 122.5, 10000 /
                            // 122.5 gives 81 per tick; the older 65 to 5 range gives 100.
                            progressWindow.Increment((int)(10000D / (10D + 1.5D * ((PressMax - PressMin) / DeltaPress))));
                        }
                        
                        CurrentPosition = ReadPosition();
                        switch (StepOfTest)
                        {
                            case 1:
                                {
                                    // Step 1 records the reference; step 2 falls to default,
                                    // giving the position one more tick to move.
                                    Start = CurrentPosition;
                                    break;
                                }

                            case 3:
                                {
                                    
                                    EndPosition = CurrentPosition;
                                    // A move under 2 since step 1 means no clear drift, so the
                                    // side of mid range decides: e.g. Start 48, EndPosition 60
                                    // gives DirectionMax true from the movement; Start 60,
                                    // EndPosition 61 gives true because 61 is above 50. Exactly 50
                                    // with no movement leaves DirectionMax at false.
                                    if (Math.Abs(EndPosition - Start) < 2F)
                                    {
                                        if (EndPosition > 95F)
                                        {
                                            DirectionMax = true;
                                           
                                        }
                                        else if (EndPosition < 5F)
                                        {
                                            DirectionMax = false;
                                            
                                        }
                                        else if (EndPosition < 50F)
                                        {
                                            DirectionMax = false;
                                            
                                        }
                                        else if (EndPosition > 50F)
                                        {
                                            DirectionMax = true;
                                            
                                        }
                                    }
                                    else
                                    {
                                        if (EndPosition > Start)
                                        {
                                            DirectionMax = true;
                                            

                                        }
                                        else
                                        {
                                            DirectionMax = false;
                                            
                                        }
                                    }
                                    // Enters phase 1 but first requires one settled tick, so Start
                                    // is retaken once the position stops moving.
                                    DecDir = 1;
                                    DecLimit = 1;
                                }
                                break;
                            default:
                                break;
                        }
                        if (StepOfTest >= 3)
                        {

                            EndPosition = CurrentPosition;
                            // The position counts as settled when two consecutive ticks differ by
                            // less than 1; the first comparison at step 3 is against LastPosition
                            // 0. On settling, that position becomes Start, the reference for the
                            // next move.
                            if (DecLimit > 0)
                            {
                                if (Math.Abs(LastPosition - EndPosition) < 1F) DecLimit--;
                                LastPosition = EndPosition;
                                if (DecLimit == 0)
                                {
                                    Start = EndPosition;
                                }
                            }
                            else
                            {
                                switch (DecDir)
                                {
                                    case 1:
                                        if (DirectionMax)
                                        {
                                            // A drop of more than 5 below Start ends phase 1:
                                            // TempPressA is kept in optP1 and TempPressB restarts
                                            // at PressMin for phase 2. Otherwise TempPressA falls
                                            // by 1 per tick; from 75 it takes 23 ticks to reach
                                            // 52.
                                            if ((Start - EndPosition) > 5F)
                                            {
                                                Start = EndPosition;
                                                optP1 = TempPressA;
                                                TempPressB = PressMin;
                                                if (ApisSoftwareRevision >= 23)
                                                {
                                                    SetPressBias();
                                                }
                                                DecDir = 2;
                                                DecLimit = 1;
                                            }
                                            else
                                            {
                                                TempPressA--;
                                                if (TempPressA < PressMin)
                                                {
                                                    Stop();
                                                    // The break leaves only the DecDir switch and skips
                                                    // the write; Stop has set abortEvent, so the while
                                                    // loop ends on its next check. Stop also clears
                                                    // ThreadResult, so FunctionStopped is raised after
                                                    // TestFailure.
                                                    RaiseEvent(TestFailure);
                                                    break;
                                                }
                                            }


                                        }
                                        else
                                        {
                                            // Mirror of the branch above for a rising drift:
                                            // TempPressB is lowered until the position rises more
                                            // than 5, then kept in optP3 while TempPressA restarts
                                            // at PressMin.
                                            if ((EndPosition - Start) > 5F)
                                            {
                                                Start = EndPosition;
                                                optP3 = TempPressB;
                                                TempPressA = PressMin;
                                                DecDir = 2;
                                                DecLimit = 1;
                                            }
                                            else
                                            {
                                                TempPressB--;
                                                if (TempPressB < PressMin)
                                                {
                                                    Stop();
                                                    RaiseEvent(TestFailure);
                                                    break;
                                                }
                                            }
                                        }
                                        // One write per tick carries both working pressures, so
                                        // every step also raises PressAB_Updated.
                                        SetPressAPressB(TempPressA, TempPressB);
                                        break;

                                    case 2:
                                        if (DirectionMax)
                                        {
                                            // Phase 2 raises TempPressB by 1 per tick until the
                                            // position falls more than 7 below the settled Start;
                                            // e.g. optP1 52 and a move at TempPressB 30 give the
                                            // result (52, 30).
                                            if ((Start - EndPosition) > 7F)
                                            {
                                                Start = EndPosition;
                                                OptPressB = TempPressB;
                                                OptPressA = optP1;
                                                PressCalibResults.OptimalCalibResults.PressA = OptPressA;
                                                PressCalibResults.OptimalCalibResults.PressB = OptPressB;
                                                if (progressWindow != null)
                                                {
                                                    progressWindow.End();
                                                }
                                                // The chosen pair is written to the device before
                                                // Stop, so the device is left at the result.
                                                SetPressAPressB(PressCalibResults.OptimalCalibResults.PressA, PressCalibResults.OptimalCalibResults.PressB);
                                                Stop();
                                                RaiseEvent(TestOK);
                                                // Set after Stop, because Stop clears it; this keeps
                                                // FunctionStopped from being raised after TestOK.
                                                ThreadResult = 1;
                                                break;
                                            }
                                            else
                                            {
                                                TempPressB++;
                                                if (TempPressB > PressMax)
                                                {
                                                    Stop();
                                                    RaiseEvent(TestFailure);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Mirror for a rising drift: TempPressA climbs from
                                            // PressMin until the position rises more than 7, and
                                            // the result pairs it with optP3. Here SetPressBias
                                            // runs after the final write rather than between
                                            // phases.
                                            if ((EndPosition - Start) > 7F)
                                            {
                                                Start = EndPosition;
                                                OptPressA = TempPressA;
                                                OptPressB = optP3;
                                                PressCalibResults.OptimalCalibResults.PressA = OptPressA;
                                                PressCalibResults.OptimalCalibResults.PressB = OptPressB;
                                                if (progressWindow != null)
                                                {
                                                    progressWindow.End();
                                                }
                                                SetPressAPressB(PressCalibResults.OptimalCalibResults.PressA, PressCalibResults.OptimalCalibResults.PressB);
                                                if (ApisSoftwareRevision >= 23) SetPressBias();
                                                Stop();
                                                RaiseEvent(TestOK);
                                                ThreadResult = 1;
                                                break;
                                            }
                                            else
                                            {
                                                TempPressA++;
                                                if (TempPressA > PressMax)
                                                {
                                                    Stop();
                                                    RaiseEvent(TestFailure);
                                                    break;
                                                }
                                            }
                                        }
                                        SetPressAPressB(TempPressA, TempPressB);
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }//if step of test
                        // Advances on every tick, including settle ticks, so only its values 1 to
                        // 3 change behavior.
                        StepOfTest++;
                    }
                    // Short poll between checks of TimerTick and the abort sources; the real step
                    // rate comes from the timer.
                    Java.Lang.Thread.Sleep(10);
                }
                if (progressWindow != null)
                {
                    progressWindow.End();
                }
                // Raised for aborts and failures alike, since both leave ThreadResult at 0.
                if (ThreadResult == 0) RaiseEvent(FunctionStopped);
            }

        }

        /// <summary>
        /// Can be called from the worker itself or from outside: abortEvent ends the worker loop at
        /// its next check, and clearing TimerRecurring ends the timer on its next callback.
        /// ThreadResult is reset to 0, so the worker reports FunctionStopped unless it sets 1
        /// afterwards.
        /// </summary>
        public void Stop()
        {

            ThreadResult = 0;
            initEvent.Reset();
            abortEvent.Set();
            TimerRecurring = false;
            if (progressWindow != null)
            {
                progressWindow.End();
            }
        }
    }
}
