/*
 * Polls on a Java thread that sleeps 100 ms per tick and asks the IsDeviceFree delegate once every
 * LpTimes ticks. The constructor turns the interval into ticks, CheckingStart clears the local
 * abort event and starts a new thread, and CheckingStop sets that event. The loop ends when either
 * the local event or the caller's event is set.
 */
using System;
using System.Threading;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa.ApisCommon
{
    /// <summary>
    /// Polls the device in the background until it reports free. Each outcome raises one event
    /// from the polling thread: OnStatusDeviceFree, OnMaxReplyAchieved after MaxReplyNo busy
    /// answers, or OnFunctionStopped after CheckingStop or the caller's abort event.
    /// </summary>
    public class StatusCheckLoop
    {
        public event EventHandler OnStatusDeviceFree;
        public event EventHandler OnMaxReplyAchieved;
        public event EventHandler OnFunctionStopped;

        private Func<bool> IsDeviceFree;
        private int MaxReplyNo;

        // The interval in 100 ms ticks
        private int LpTimes;

        private Java.Lang.Thread myThread;

        private ManualResetEvent abortEvent = new ManualResetEvent(false);
        private ManualResetEvent ExternalAbortEvent;

        public StatusCheckLoop(float IntervalSeconds, int MaxReplyNo, Func<bool> IsDeviceFree, ManualResetEvent abortEvent)
        {
            this.IsDeviceFree = IsDeviceFree;
            this.MaxReplyNo = MaxReplyNo;
            this.ExternalAbortEvent = abortEvent;

            // The cast truncates. For example, 2 s gives 20 ticks and 0.25 s gives 2, while 0.05 s
            // gives 0, which is raised to 1, so the device is asked at least every tick.
            LpTimes = (int)(IntervalSeconds * 10);
            if (LpTimes == 0)
                LpTimes = 1;
        }

        public void CheckingStart()
        {
            // The reset comes before the thread starts, so a stop left set by an earlier run does
            // not end the new loop at once.
            abortEvent.Reset();
            myThread = new Java.Lang.Thread(myThreadRun);
            myThread.Start();
        }

        public void CheckingStop()
        {
            abortEvent.Set();
        }

        private void RaiseEvent(EventHandler e)
        {
            // Handlers run on the polling thread, not the UI thread.
            if (e != null)
                e(this, new EventArgs());
        }

        private void myThreadRun()
        {
            int LpTimeCount = 0;
            int ReplyNo = 0;

            // WaitOne(0) only tests the events without blocking. A stop is therefore seen at the
            // next tick, roughly 100 ms later, plus any time spent inside IsDeviceFree.
            while (!abortEvent.WaitOne(0) && !ExternalAbortEvent.WaitOne(0))
            {
                Java.Lang.Thread.Sleep(100);

                // For example, with LpTimes 20 the device is asked on every 20th tick, about every
                // 2 s.
                if (++LpTimeCount < LpTimes)
                    continue;
                LpTimeCount = 0;

                if (IsDeviceFree())
                {
                    RaiseEvent(OnStatusDeviceFree);
                    return;
                }
                // For example, MaxReplyNo 150 with a 2 s interval allows about 300 s of busy
                // answers. A MaxReplyNo of 0 or 1 ends the loop on the first busy answer.
                if (++ReplyNo >= MaxReplyNo)
                {
                    RaiseEvent(OnMaxReplyAchieved);
                    return;
                }
            }

            // This line is reached only when one of the abort events ended the while loop; the
            // other two outcomes return early.
            RaiseEvent(OnFunctionStopped);
        }
    }
}
