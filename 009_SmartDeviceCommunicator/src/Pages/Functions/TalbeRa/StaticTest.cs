/*
 * Runs a stepwise static positioning test on a device. The constructor builds a setpoint table
 * (SPTable). After TestStart, a worker thread commands each point in turn, waits, and reads the
 * device: first rising through the table, then falling back through it. Readings from the rising
 * pass go to ResultsN and readings from the falling pass go to ResultsR. After every reading,
 * error, hysteresis and actuator-pressure statistics are recomputed and OnDataRefresh is raised.
 * The run ends with OnEndTest, or with OnTestAborted when TestStop or the caller's abort event
 * interrupts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Lang;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using ManualResetEvent = System.Threading.ManualResetEvent;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class StaticTest
    {
        /// <summary>
        /// One reading at a test point: the setpoint and position read back from the device, the
        /// error derived from them (adjusted later by AddResult), actuator pressure, and whether
        /// the position was treated as inverted.
        /// </summary>
        public struct StaticTestDataStruct
        {
            public float SP;
            public float PV;
            public float EE;
            public float Press;
            public bool RevIN;
        }

        public delegate StaticTestDataStruct ReadDataDel();
        public delegate bool SetPositionDel(float position);

        /// <summary>
        /// Both arrays are indexed by the same position as SPTable, so ResultsN[i] and ResultsR[i]
        /// pair up for hysteresis.
        /// </summary>
        public StaticTestDataStruct[] ResultsN;
        public StaticTestDataStruct[] ResultsR;
        public int PointsNo;

        public float progress;

        public float MaxErrorN;
        public float MaxErrorR;
        public float MaxHyst;
        public float MaxActuatorHyst;
        public float AvgActuatorHyst;
        /// <summary>
        /// The pressure ranges start at 800 (minimum) and 0 (maximum) and are only widened by
        /// ErrorCalc, never reset. ActuatorPress* uses only readings with PV strictly between 2 and
        /// 98; FullActuatorPress* uses every rising reading.
        /// </summary>
        public float ActuatorPressMin = 800f;
        public float ActuatorPressMax;
        public float FullActuatorPressMin = 800f;
        public float FullActuatorPressMax;

        public float AvgErrorN;
        public float AvgErrorR;
        public float AvgHyst;

        /// <summary>
        /// Each flag is set once enough points exist for the matching statistic, and is never
        /// cleared.
        /// </summary>
        public bool MaxErrorNReady;
        public bool MaxErrorRReady;
        public bool MaxHystReady;

        /// <summary>
        /// False during the rising pass and true during the falling pass; together with ActualPoint
        /// it selects the result array and the next point.
        /// </summary>
        public bool RevDir;
        public int ActualPoint;

        public float[] SPTable;

        //________________________________________________

        protected float deltaprogress;
        private Thread myThread;
        private bool TestEndure;
        /// <summary>
        /// Dwell per point in milliseconds, one second less than the constructor's seconds value;
        /// it is negative for intervals under one second.
        /// </summary>
        private int TimeInterval;

        public float StepTime;
        public float StepValue;

        
        private ReadDataDel ReadData;
        private SetPositionDel SetPosition;
        /// <summary>
        /// initEvent releases the worker once TestStart has set it. abortEvent, or the caller's
        /// ExternalAbortEvent, stops the loop at its next 100 ms tick.
        /// </summary>
        private ManualResetEvent initEvent = new ManualResetEvent(false);
        private ManualResetEvent abortEvent = new ManualResetEvent(false);

        /// <summary>
        /// These events are raised on the worker thread, not on the UI thread.
        /// </summary>
        public EventHandler<EventArgs> OnEndTest;
        public EventHandler<EventArgs> OnDataRefresh;
        public EventHandler<EventArgs> OnTestAborted;

        private ManualResetEvent ExternalAbortEvent;
        /// <summary>
        /// LpTimes is the number of 100 ms ticks the worker waits between readings; LpTimeCount
        /// counts them.
        /// </summary>
        private int LpTimes;
        private int LpTimeCount;
        private float LoLimit;
        private float HiLimit;
        private ApisDevice.ActuatorActingType ActuatorType;


        public StaticTest(ApisDevice Apis, bool RevIN, float Step, float LoLimit, float HiLimit, float TimeInterval, ManualResetEvent abortEvent)
        {
            ExternalAbortEvent = abortEvent;
            this.LoLimit = LoLimit;
            this.HiLimit = HiLimit;
            ActuatorType = Apis.ActuatorType;

            // Coarse steps get extra 2-unit points near both ends. Example with Step 10, LoLimit
            // 0, HiLimit 100: 0, 2, 4, 6, 8, 10, 20 … 80, 90, 92, 94, 96, 98, 100, which is 19
            // points.
            if (Step > 2f)
            {
                List<float> pointstemplist = new List<float>();

                pointstemplist.Add(0f);

                if (LoLimit > 0f)
                    pointstemplist.Add(LoLimit);

                // Adds 2-unit points from the last point so far, up to 10.
                if (LoLimit < 10f)
                {
                    while ((pointstemplist.Last() + 2f) <= 10f)
                        pointstemplist.Add(pointstemplist.Last() + 2f);
                }

                // Coarse steps stop below both HiLimit and 90, so the upper end can be filled
                // separately below.
                while (((pointstemplist.Last() + Step) < HiLimit) && (((pointstemplist.Last() + Step)) < 90f))
                    pointstemplist.Add(pointstemplist.Last() + Step);

                // When HiLimit is at or below 90 it is added directly and then 100 follows.
                if (HiLimit <= 90.0)
                {
                    pointstemplist.Add(HiLimit);
                    pointstemplist.Add(100f);
                }
                else
                {
                    pointstemplist.Add(90f);
                    while((pointstemplist.Last()+2f)<HiLimit)
                        pointstemplist.Add(pointstemplist.Last() + 2f);

                    pointstemplist.Add(HiLimit);

                    if (HiLimit < 100f)
                        pointstemplist.Add(100f);
                }

                PointsNo = pointstemplist.Count;
                SPTable = pointstemplist.ToArray();
            }
            else
            {
                // Fine steps form a uniform grid from LoLimit, plus slots for a leading 0 and a
                // trailing 100 when those are not already the limits. Example with LoLimit 10,
                // HiLimit 90, Step 2: ceil(80/2)+1 = 41, plus 2 = 43 points: 0, 10, 12 … 88, 90,
                // 100.
                PointsNo = (int) System.Math.Ceiling((HiLimit - LoLimit)/Step) + 1;

                if (LoLimit != 0f)
                    ++PointsNo;

                if (HiLimit != 100f)
                    ++PointsNo;


                SPTable = new float[PointsNo];

                int startpos = 0;

                SPTable[startpos] = 0f;

                if (LoLimit != 0f)
                {
                    ++startpos;
                    SPTable[startpos] = LoLimit;
                }

                ++startpos;

                // Each point is the previous one plus Step, capped at 100; the last one or two
                // slots are then overwritten with HiLimit and 100. In the example, the computed 90
                // and 92 in the last two slots become 90 and 100.
                for (int i = startpos; i < SPTable.Length; i++)
                {
                    SPTable[i] = SPTable[i - 1] + Step;
                    if (SPTable[i] > 100.0)
                        SPTable[i] = 100f;
                }

                if (HiLimit != 100.0)
                    SPTable[SPTable.Length - 2] = HiLimit;

                SPTable[SPTable.Length - 1] = 100f;
            }
            ResultsN = new StaticTestDataStruct[PointsNo];
            ResultsR = new StaticTestDataStruct[PointsNo];

            RevDir = false;
            ActualPoint = 0;
            progress = 0;

            // Each pass covers half of the progress range: reaching the top point adds 50, and the
            // falling pass adds the rest.
            deltaprogress = 50f / (PointsNo - 1);

            StepTime = TimeInterval;
            StepValue = Step;

            // Example: 5 s gives 4000 ms and LpTimes 40, so the worker reads about every 4.1 s (41
            // ticks of 100 ms). Values under 1.1 s give LpTimes 0, which is raised to 1.
            this.TimeInterval = (int)(TimeInterval * 1000) - 1000;  // in milliseconds
            LpTimes = this.TimeInterval/100;

            if (LpTimes == 0) LpTimes = 1;

            // Device access goes through these delegates, so the worker loop only handles readings
            // and position commands.
            ReadData = () => ReadStaticTestData(Apis, RevIN);

            SetPosition = (position) => Apis.SetFixedPosition(position);
        }


        //________________________________________________

        public void TestStart()
        {
            // The first point is commanded before the thread starts, so the first dwell already
            // happens at SPTable[0].
            SetPosition(SPvalue);    // set first point
            // initEvent is set before the thread starts so its WaitOne returns at once. abortEvent
            // is reset so that an earlier TestStop does not end the new run.
            initEvent.Set();
            abortEvent.Reset();
            myThread = new Thread(myThreadRun);
            TestEndure = true;
            myThread.Start();
            LpTimeCount = 0;
        }

        public void TestStop()
        {
            // Clearing TestEndure stops readings immediately. Setting abortEvent makes the worker
            // leave its loop on the next tick and raise OnTestAborted, because the test never
            // completed.
            TestEndure = false;
            initEvent.Reset();
            abortEvent.Set();
        }

        /// <summary>
        /// Every LpTimes+1 ticks of 100 ms, the worker reads the device at the current point,
        /// stores and evaluates the reading, raises OnDataRefresh and commands the next point. It
        /// stops when NextPoint returns false or an abort event is set.
        /// </summary>
        private void myThreadRun()
        {
            bool testcompleted = false;    // to flag whether test has been completed or not

            initEvent.WaitOne();

            while (true)
            {
                if (abortEvent.WaitOne(0) || ExternalAbortEvent.WaitOne(0))
                    break;

                Thread.Sleep(100);
                if (++LpTimeCount > LpTimes)
                {
                    LpTimeCount = 0;

                    // Two points get an extra wait of TimeInterval ms before reading: the very
                    // first point, and the turnaround (the top point again, now read into
                    // ResultsR).
                    if (((ActualPoint == 0) && (RevDir == false)) || ((ActualPoint == (PointsNo - 1)) && RevDir))
                        Thread.Sleep(System.Math.Max(TimeInterval, 0));

                    if (TestEndure)
                    {
                        AddResult(ReadData());
                        RaiseEvent(OnDataRefresh);

                        if (NextPoint())
                        {
                            SetPosition(SPvalue);
                        }
                        else
                        {
                            testcompleted = true;   // flag says all points tested
                            RaiseEvent(OnEndTest);
                            break;
                        }
                    }
                }

            }

            // Reached only through an abort event, because a completed test has already raised
            // OnEndTest.
            if (!testcompleted)
                RaiseEvent(OnTestAborted);
        }


        //________________________________________________


        public float SPvalue { get { return SPTable[ActualPoint]; } }


        /// <summary>
        /// Handlers run synchronously on the calling thread, which here is the worker thread.
        /// </summary>
        private void RaiseEvent(EventHandler<EventArgs> e)
        {
            if (e != null)
            {
                EventArgs ea = new EventArgs();
                e(this, ea);
            }
        }
        

        /// <summary>
        /// Moves ActualPoint up to PointsNo-1, then flips RevDir while staying at the top point, so
        /// that point is read once in each direction. It then moves down and returns false only
        /// when stepping below 0. Example with 3 points: 1, 2, 2 (reversed), 1, 0, then false.
        /// </summary>
        public bool NextPoint()
        {
            if (!RevDir)
            {
                ActualPoint++;

                if (ActualPoint >= PointsNo)
                {
                    ActualPoint = PointsNo - 1;
                    RevDir = true;
                }
            }
            else
            {
                ActualPoint--;
                if (ActualPoint < 0)
                {
                    progress = 100f;                    // end of test
                    return false;
                }
            }

            // Progress with delta 50/(PointsNo-1): the PointsNo-1 rising calls reach 50, the
            // turnaround adds one more delta, and the falling calls would pass 100, so the clamp
            // holds the value there.
            progress += deltaprogress;

            if (progress < 0)
                progress = 0;

            if (progress > 100)
                progress = 100;

            return true;
        }

        /// <summary>
        /// The error is setpoint minus position; with RevIN the position is mirrored first. Example
        /// with SP 40, PV 62 and RevIN: 40 - (100 - 62) = 2.
        /// </summary>
        private StaticTestDataStruct ReadStaticTestData(ApisDevice Apis, bool RevIN)
        {
            StaticTestDataStruct dataout = new StaticTestDataStruct();

            ApisDevice.ProcessVariablesStruct data = Apis.ReadProcessVariables();

            dataout.PV = data.PV;
            dataout.SP = data.SP;
            if (!RevIN)
                dataout.EE = dataout.SP - dataout.PV;
            else
                dataout.EE = dataout.SP - (100.0f - dataout.PV);
            
            dataout.Press = data.PP;
            dataout.RevIN = RevIN;

            return dataout;
        }



        /// <summary>
        /// Recomputes statistics from scratch over the points read so far in the current direction;
        /// AddResult calls it after each reading.
        /// </summary>
        public void ErrorCalc()
        {
            int cntN = 0, cntR = 0, cntHyst = 0;

            if (ActualPoint > 0)
                MaxErrorNReady = true;

            // Falling-pass statistics are flagged ready once ActualPoint is strictly between the
            // top point and point 1, and they stay set afterwards.
            if (RevDir && ((ActualPoint < (PointsNo - 1)) && (ActualPoint > 1)))
            {
                MaxErrorRReady = true;
                MaxHystReady = true;
            }

            if (!RevDir)  // rise cycle
            {
                MaxErrorN = 0f;
                AvgErrorN = 0f;
                // Maximum and mean absolute error over ResultsN[0..ActualPoint].
                for (int i = 0; i <= ActualPoint; i++)
                {
                    if (System.Math.Abs(ResultsN[i].EE) > MaxErrorN)
                        MaxErrorN = System.Math.Abs(ResultsN[i].EE);
                    AvgErrorN += System.Math.Abs(ResultsN[i].EE);

                    if ((ResultsN[i].PV > 2f) && (ResultsN[i].PV < 98f))
                    {
                        if (ResultsN[i].Press < ActuatorPressMin)
                            ActuatorPressMin = ResultsN[i].Press;

                        if (ResultsN[i].Press > ActuatorPressMax)
                            ActuatorPressMax = ResultsN[i].Press;
                    }

                    if (ResultsN[i].Press < FullActuatorPressMin)
                        FullActuatorPressMin = ResultsN[i].Press;

                    if (ResultsN[i].Press > FullActuatorPressMax)
                        FullActuatorPressMax = ResultsN[i].Press;
                }
                AvgErrorN /= (ActualPoint + 1);
            }

            if (RevDir)  // descending cycle
            {
                MaxHyst = 0f;
                MaxActuatorHyst = 0f;
                MaxErrorR = 0f;
                AvgErrorR = 0f;
                AvgHyst = 0f;
                AvgActuatorHyst = 0f;
                cntN = 0;
                cntHyst = 0;
                cntR = 0;

                // The falling pass covers ActualPoint up to the top point. Hysteresis compares
                // rising and falling error at the same index and skips the top point, which is
                // only the turnaround reading, so hysteresis stays 0 right after the turnaround.
                for (int i = ActualPoint; i < PointsNo; i++)
                {
                    if (System.Math.Abs(ResultsR[i].EE) > MaxErrorR)
                        MaxErrorR = System.Math.Abs(ResultsR[i].EE);
                    AvgErrorR += System.Math.Abs(ResultsR[i].EE);
                    cntR++;

                    if (i != (PointsNo - 1)) // all points except of last one
                    {
                        if (System.Math.Abs(ResultsN[i].EE - ResultsR[i].EE) > MaxHyst)
                            MaxHyst = System.Math.Abs(ResultsN[i].EE - ResultsR[i].EE);
                        AvgHyst += System.Math.Abs(ResultsN[i].EE - ResultsR[i].EE);
                        cntHyst++;

                        // Pressure hysteresis uses only points where both readings lie strictly
                        // between 2 and 98, the same band used for the pressure range; cntN counts
                        // those points.
                        if ((ResultsN[i].PV > 2f) && (ResultsR[i].PV > 2f) && (ResultsN[i].PV < 98f) && (ResultsR[i].PV < 98f))
                        {
                            if (System.Math.Abs(ResultsN[i].Press - ResultsR[i].Press) > MaxActuatorHyst)
                                MaxActuatorHyst = System.Math.Abs(ResultsN[i].Press - ResultsR[i].Press);
                            AvgActuatorHyst += System.Math.Abs(ResultsN[i].Press - ResultsR[i].Press);
                            cntN++;
                        }
                    }

                }
                if (cntR > 0)
                    AvgErrorR /= cntR;
                if (cntHyst > 0)
                    AvgHyst /= cntHyst;
                if (cntN > 0)
                    AvgActuatorHyst /= cntN;


                // Turns pressure hysteresis into a percentage: of the pressure span for
                // double-acting actuators, otherwise of the maximum pressure. Example with a max
                // difference of 15 and a range of 100–400: 5 % double-acting, 3.75 % otherwise.
                // This step is skipped while no span has been recorded.
                if ((ActuatorPressMax - ActuatorPressMin) > 0)
                {
                    if (ActuatorType == ApisDevice.ActuatorActingType.Double)
                    {
                        MaxActuatorHyst = 100f * MaxActuatorHyst / (ActuatorPressMax - ActuatorPressMin);
                        AvgActuatorHyst = 100f * AvgActuatorHyst / (ActuatorPressMax - ActuatorPressMin);                    
                    }
                    else
                    {
                        MaxActuatorHyst = 100f * MaxActuatorHyst / ActuatorPressMax;
                        AvgActuatorHyst = 100f * AvgActuatorHyst / ActuatorPressMax;
                    }
                }
            }
        }

        /// <summary>
        /// Stores a reading at ActualPoint in the array for the current direction, then refreshes
        /// the statistics.
        /// </summary>
        public void AddResult(StaticTestDataStruct data)
        {
            if (!RevDir)
            {
                ResultsN[ActualPoint].PV = data.PV;
                ResultsN[ActualPoint].SP = data.SP;
                ResultsN[ActualPoint].EE = data.EE;
                // For setpoints outside the limits, the error is measured against the nearer limit
                // instead. Example with LoLimit 10, SP 0, PV 10: EE -10 + 10 = 0. With HiLimit 90,
                // SP 100, PV 90: EE 10 - 10 = 0.
                if (data.SP < LoLimit)
                {
                    ResultsN[ActualPoint].EE += LoLimit - ResultsN[ActualPoint].SP;
                }
                if (data.SP > HiLimit)
                {
                    ResultsN[ActualPoint].EE -= ResultsN[ActualPoint].SP - HiLimit;
                }
                    ResultsN[ActualPoint].Press = data.Press;
            }
            else
            {
                ResultsR[ActualPoint].PV = data.PV;
                ResultsR[ActualPoint].SP = data.SP;
                ResultsR[ActualPoint].EE = data.EE;
                if (data.SP < LoLimit)
                {
                    ResultsR[ActualPoint].EE += LoLimit - ResultsR[ActualPoint].SP;
                }
                if (data.SP > HiLimit)
                {
                    ResultsR[ActualPoint].EE -= ResultsR[ActualPoint].SP - HiLimit;
                }
                ResultsR[ActualPoint].Press = data.Press;
            }

            ErrorCalc();
        }



    }
}
