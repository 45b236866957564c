/*
 * Commands a device to a fixed position, then polls its reported position on a Java worker thread
 * until it lies within a tolerance, the retries run out, or an abort arrives. It raises
 * PositionAchieved, PositionNotAchieved or FunctionStopped accordingly. Start sends the setpoint
 * and launches the thread, while Stop and the external abort event end the polling loop. An
 * optional progress view shows how close the reading is. The events are raised on the worker
 * thread, except FunctionStopped when the initial set fails, which is raised on the caller of
 * Start.
 */
using Android.Views;
using System;
using Android.Graphics;
using Android.Content;
using System.Threading;
using Java.Lang;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common
{
    public class SetAckPosition
    {
        public EventHandler<EventArgs> PositionAchieved;
        public EventHandler<EventArgs> PositionNotAchieved;
        public EventHandler<EventArgs> FunctionStopped;

        /// <summary>
        /// A handler that is not attached is skipped; subscribers receive this instance as sender
        /// and empty arguments.
        /// </summary>
        private void RaiseEvent(EventHandler<EventArgs> e)
        {
            if (e != null)
            {
                EventArgs args = new EventArgs();
                e(this, args);
            }
        }

        // Delegates
        public delegate float ReadPositionDel();
        public delegate bool SetPositionDel(float position);

        // Function pointers
        private SetPositionDel SetPosition;
        private ReadPositionDel ReadPosition;

        public bool ThreadActive;

        private int SleepTime;
        private float AcceptableError;
        // stores the maximum number of loop repeats
        private int RetryNo;
        // stores the value of the position atained
        public float Position;
        public float PositionToSet;
        public int RetryLp;

        // The configured time (100 mS resolution) loop number 
        private int LpTimes;

        // currently counting up the Loop Time
        private int LpTimeCount;

        private Java.Lang.Thread myThread;

        private ManualResetEvent initEvent = new ManualResetEvent(false);
        private ManualResetEvent abortEvent = new ManualResetEvent(false);

        private ManualResetEvent ExternalAbortEvent;

        private IProgressView progressWindow;

        // A variable that stores whether the Progress Window should appear
        private bool ProgressWindowVisible;

        private bool achieved;
        private bool OverRetry;

        public SetAckPosition(ApisDevice Apis, float Position,
            float AcceptableError, int SleepTime, int RetryNo, bool RevIN, bool ProgressWindowVisible, IProgressView progressView, ManualResetEvent abortEvent)
        {
            this.progressWindow = progressView;
            this.ExternalAbortEvent = abortEvent;
            this.SleepTime = SleepTime;
            this.AcceptableError = AcceptableError;
            this.ReadPosition = Apis.ReadPosition;
            this.SetPosition = Apis.SetFixedPosition;
            this.RetryNo = RetryNo;
            this.Position = Position;
            this.ProgressWindowVisible = ProgressWindowVisible;

            // With reversed input the command is mirrored on a 0 to 100 scale, so 30 becomes 70,
            // but readings are still compared with the unmirrored Position.
            if (RevIN)
                PositionToSet = 100f - Position;
            else
                PositionToSet = Position;

            LpTimeCount = 0;
            // Converts the sleep time into 100 ms ticks between readings, with at least one: 350
            // gives 3, while 50 gives 0 and is raised to 1.
            LpTimes = SleepTime / 100;
            if (LpTimes == 0)
                LpTimes = 1;
        }

        public void Start()
        {            
            // When the device rejects the setpoint, no thread starts and only FunctionStopped is
            // raised.
            if (SetPosition(PositionToSet))
            {
                ThreadActive = true;
                // initEvent is set before the thread starts so its first WaitOne passes at once,
                // and abortEvent is cleared so a previous Stop does not end the new loop.
                initEvent.Set();
                abortEvent.Reset();
                myThread = new Java.Lang.Thread(myThreadRun);
                myThread.Start();

                if (ProgressWindowVisible)
                    progressWindow.SetText(AppResources.WaitingForPosition);
            }
            else
            {
                RaiseEvent(FunctionStopped);
            }
        }

        public void Stop()
        {
            ThreadActive = false;
            initEvent.Reset();
            abortEvent.Set();
            if(progressWindow != null)
                progressWindow.End();
        }

        private void myThreadRun()
        {
            float Dif;
            initEvent.WaitOne();

            if (ProgressWindowVisible)
            {
                Java.Lang.Thread.Sleep(200);

                while(progressWindow == null)
                {

                }

                progressWindow.Begin();
                progressWindow.SetText(AppResources.PositionSetting);
                progressWindow.SetRange(0, 100);
            }
            
            // Either this object's own abort event, set by Stop, or the caller's event ends
            // polling; both are sampled without waiting.
            while (! abortEvent.WaitOne(0) && ! ExternalAbortEvent.WaitOne(0))
            {
                if (ProgressWindowVisible && progressWindow != null && progressWindow.IsAborting())
                    break;

                // sleep for 100 mS
                Java.Lang.Thread.Sleep(100);

                // Increase the loop time counter by one tick
                if (++LpTimeCount >= LpTimes)
                {
                    LpTimeCount = 0;

                    // If communicator thread hasn't been halted
                    if (ThreadActive)
                    {
                        // Read the position
                        Dif = System.Math.Abs(ReadPosition() - Position);

                        // The progress bar shows closeness, so a distance of 12.7 steps it to 88.
                        if (progressWindow != null)
                            progressWindow.StepTo(100 - (int)Dif);
                        

                        if (Dif <= AcceptableError)
                        {
                            ThreadActive = false;
                            achieved = true;
                            RaiseEvent(PositionAchieved);
                            break;
                        }
                        else
                            // if the retry number has surpassed the desired number
                            if (++RetryLp > RetryNo)
                        {
                            // Reached when a reading misses after RetryNo earlier misses: from
                            // RetryLp 0 with RetryNo 3, the fourth failed reading lands here.
                            ThreadActive = false;
                            OverRetry = true;
                            RaiseEvent(PositionNotAchieved);
                            break;
                        }
                    }
                }
            }
            
            // Leaving the loop any other way, through Stop, the external event or the progress
            // view's abort, is reported as FunctionStopped.
            if (!achieved && !OverRetry)
            {
                RaiseEvent(FunctionStopped);
            }

            if (progressWindow != null)
                progressWindow.End();
        }
    }
}
