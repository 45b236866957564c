/*
 * Measures an actuator's stroke by driving it to one end, then to the other, while a worker thread
 * reads absolute position and pressure about every 200 ms. Start picks the first direction from
 * the acting type and starts the thread; the thread counts consecutive stopped readings to find
 * each end, sets the minimum or maximum process value there and times the second move to fill
 * ApproxTravelTime and Speed. The outcome is kept in ThreadResult and turned into one handler call
 * after the loop ends. Stop, the external event or the progress view's abort ends the loop early.
 */
using System;
using System.Linq;


using Xamarin.Forms;
using System.Threading;

using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class SmartStrokeFunction
    {
        Common.IProgressView progressView;
        /// <summary>
        /// Plain public delegate fields rather than events, so callers assign them directly;
        /// RaiseEvent skips any left null.
        /// </summary>
        public EventHandler<EventArgs> TestOK;
        public EventHandler<EventArgs> TestTimeOut;
        public EventHandler<EventArgs> LowSensorRange;
        public EventHandler<EventArgs> FunctionStopped;
        /// <summary>
        /// Default value until a run measures the second move; then it is set to 100 /
        /// ApproxTravelTime.
        /// </summary>
        public float Speed = 10F; //% per 1 sec

        public float ApproxTravelTime = 10F; //(s)

        int LpTimes;

        ManualResetEvent initEvent = new ManualResetEvent(false);
        ManualResetEvent abortEvent = new ManualResetEvent(false);
        Java.Lang.Thread myThread;
        ManualResetEvent ExternalAbortEvent;

        public delegate bool BoolDel();
        /// <summary>
        /// Bound to the device's fill, vent and fill/vent-exit commands in the constructor.
        /// </summary>
        BoolDel ActuatorDisCharge;
        BoolDel ActuatorCharge;
        BoolDel ActuatorChargeExit;
        BoolDel SetPvMin;
        BoolDel SetPvMax;
        Common.ApisDevice.ActuatorActingType ActuatorType;
        public delegate ushort ReadAbsPositionDel();
        ReadAbsPositionDel ReadAbsPosition;
        public delegate bool SetPositionDel(float position);
        SetPositionDel SetPosition;
        Func<short> ReadPressure;
        /// <summary>
        /// Only consulted for single-acting actuators; for any other type the stop test uses
        /// position alone.
        /// </summary>
        bool PressureAvaliable = false;
        /// <summary>
        /// True for double-acting actuators, which vent first and fill on the second move;
        /// otherwise the actuator fills first and vents second.
        /// </summary>
        bool ChargeDirection;
        public bool TestResult = false;
        float TestTime;
        int StepTest = 0; //0-> move to first end; 1-> move to second end
        DateTime BeginTime;
        DateTime EndTime;
        float EndPosition;
        /// <summary>
        /// 0 aborted, 1 success, 2 setting an end value failed, 3 timeout; read once after the loop
        /// to pick the handler.
        /// </summary>
        int ThreadResult;

        void RaiseEvent(EventHandler<EventArgs> e)
        {
            if (e != null)
            {
                EventArgs args = new EventArgs();
                e(this, args);
            }
        }

        /// <summary>
        /// ReadPressure reads PressureFromReadAbsPositionCommand on each call, and the worker calls
        /// it right after ReadAbsPosition in every pass.
        /// </summary>
        public SmartStrokeFunction(Common.ApisDevice apisDevice, bool PressureAvaliable, float EndPositionValue, ManualResetEvent abortEvent, Common.IProgressView progressView)
        {
            ExternalAbortEvent = abortEvent;
            ActuatorCharge = apisDevice.FillChamber;
            ActuatorDisCharge = apisDevice.VentChamber;
            ActuatorChargeExit = apisDevice.VentFillChamberExit;
            ReadAbsPosition = apisDevice.ReadAbsPosition;
            SetPosition = apisDevice.SetFixedPosition;
            EndPosition = EndPositionValue;
            TestResult = false;

            SetPvMax = apisDevice.SetPvMax;
            SetPvMin = apisDevice.SetPvMin;

            ActuatorType = apisDevice.ActuatorType;
            this.PressureAvaliable = PressureAvaliable;
            this.progressView = progressView;
            ReadPressure = () => { return apisDevice.PressureFromReadAbsPositionCommand; };
        }
        public void Start()
        {
            StepTest = 0;
            LpTimes = 0;
            initEvent.Set();
            abortEvent.Reset();

            if (ActuatorType == ApisDevice.ActuatorActingType.Double)
            {
                ChargeDirection = true;
            }
            else
            {
                ChargeDirection = false;
            }
            // The first command sent here sets the first move; the worker reverses it when the
            // first end is reached.
            if (ChargeDirection)
            {
                ActuatorDisCharge();
            }
            else
            {
                ActuatorCharge();
            }
            myThread = new Java.Lang.Thread(myThreadRun);
            myThread.Name = "SmartStrokeFunction";
            myThread.Start();
        }
        /// <summary>
        /// True during a filling move: step 0 when not double-acting, step 1 when double-acting,
        /// matching the ActuatorCharge calls in Start and at the step change.
        /// </summary>
        bool CheckIfCharging()
        {
            if ((StepTest == 0) && (!ChargeDirection)) return true;
            if ((StepTest == 1) && (ChargeDirection)) return true;
            return false;
        }
        bool CheckIfPressureStopTest()
        {
            // Pressure joins the stop test only for a single-acting actuator with pressure
            // available.
            if (ActuatorType != ApisDevice.ActuatorActingType.Single) return false;
            if (PressureAvaliable) return true;
            return false;
        }
        bool CheckIfActuatorIsStopped(ushort position, ushort LastPosition)
        {
            // Positions within 50 counts count as stopped, e.g. 1000 then 1040; a change of
            // exactly 50 is neither stopped nor started.
            if (Math.Abs(position - LastPosition) < 50)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        bool CheckIfActuatorStarted(ushort position, ushort LastPosition)
        {
            if (Math.Abs(position - LastPosition) > 50)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// With the pressure test, a filling move also needs the pressure rise between readings to
        /// stay under 35, so a falling pressure still counts as settled; a venting move needs the
        /// change in either direction under 35.
        /// </summary>
        bool CheckIfActuatorIsFullStopped(ushort position, ushort LastPosition, Int16 pressure, Int16 LastPressure, bool Charging)
        {//zakonczenie ruchy
            if (CheckIfPressureStopTest())
            {
                if (Charging)
                {
                    if (CheckIfActuatorIsStopped(position, LastPosition) && ((pressure - LastPressure) < 35F)) //35 kPa -  5m do wyboru
                    {
                        return true;// napelnianie
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (CheckIfActuatorIsStopped(position, LastPosition) && (Math.Abs(pressure - LastPressure) < 35F)) //35 kPa -  5m do wyboru
                    {
                        return true;// roztorzali
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (CheckIfActuatorIsStopped(position, LastPosition))// when DIF pressure not avaliable
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        void myThreadRun()
        {

            ushort LastPosition = 0;
            ushort position = 0;
            Int16 LastPressure = 0;
            Int16 pressure = 0;
            bool BeginMeasureTime = false;
            bool MeasureTimeMeasured = false;
            Int16 iterationTimeout = 0; //1 iteration >= 200 ms -> 600 iterations >= 120 s

            int StrokePercent = 0;

            ThreadResult = 0;

            // Gives the commands sent in Start time to take effect before the first reading.
            Java.Lang.Thread.Sleep(200);
            progressView.SetText(AppResources.StrokeNormalization);
            progressView.SetRange(0, 100);//min and max percent

            byte StopTimes;
            // Consecutive stopped readings needed to call an end: 4 (about 0.8 s) with the
            // pressure test, 10 (about 2 s) without.
            if (CheckIfPressureStopTest())
            {
                StopTimes = 4;
            }
            else
            {
                StopTimes = 10;
            }

            while ((!abortEvent.WaitOne(0)) && (!ExternalAbortEvent.WaitOne(0)) && (!progressView.IsAborting()))
            {
                position = ReadAbsPosition();
                pressure = ReadPressure();
                switch (StepTest)
                {
                    case 0:
                        // The ushort values are promoted to int, so the difference can go
                        // negative. The first move fills the bar's lower half: rising to position
                        // 16384 gives 50 * 16384 / 32768 = 25.
                        if ((position - LastPosition) > 5)
                        {
                            StrokePercent = (int)(50F * position / 32768F);
                        }
                        else if ((position - LastPosition) < -5)
                        {
                            StrokePercent = (int)(50F * (32768 - position) / 32768F);
                        }

                        // Any moving reading resets the count, so only an unbroken run of
                        // StopTimes stopped readings ends the move.
                        if (CheckIfActuatorIsFullStopped(position, LastPosition, pressure, LastPressure, CheckIfCharging()))
                        {
                            if (++LpTimes >= StopTimes)
                            {
                                LpTimes = 0;
                                StepTest = 1;
                                if (ChargeDirection)
                                {
                                    // At the first end the opposite process value is set: minimum
                                    // for double-acting, maximum otherwise. A refusal ends the run
                                    // with code 2.
                                    if (!SetPvMin())
                                    {

                                        ThreadResult = 2;
                                        break;
                                    }
                                    else
                                    {
                                        // Pauses, then issues the exit command before reversing,
                                        // so the next move starts from the other chamber command.
                                        Java.Lang.Thread.Sleep(200);
                                        ActuatorChargeExit();
                                        ActuatorCharge();
                                    }
                                }
                                else
                                {
                                    if (!SetPvMax())
                                    {

                                        ThreadResult = 2;
                                        break;
                                    }
                                    else
                                    {
                                        Java.Lang.Thread.Sleep(200);
                                        ActuatorChargeExit();
                                        ActuatorDisCharge();
                                    }
                                }
                            }
                        }
                        else
                        {
                            LpTimes = 0;
                        }
                        break;

                    case 1:
                        if ((position - LastPosition) > 5)
                        {
                            // The second move fills the upper half of the bar, from 50 up.
                            StrokePercent = (int)(50F + 50F * position / 32768F);
                        }
                        else if ((position - LastPosition) < -5)
                        {
                            StrokePercent = (int)(50F + 50F * (32768 - position) / 32768F);
                        }
                        if (CheckIfActuatorStarted(position, LastPosition))
                        {
                            // BeginTime is taken once, at the first reading that moved more than
                            // 50 counts.
                            if (!MeasureTimeMeasured)
                            {
                                BeginTime = DateTime.Now;
                                BeginMeasureTime = false;
                                MeasureTimeMeasured = true;

                            }
                        }

                        // Each time the actuator goes from moving to stopped, the time since
                        // BeginTime is recomputed, so the last stop before the end decides.
                        if (CheckIfActuatorIsStopped(position, LastPosition))
                        {
                            if (!BeginMeasureTime)
                            {
                                EndTime = DateTime.Now;
                                // Subtracts 0.5 s and keeps at least 0.25 s; e.g. 6.5 s elapsed
                                // gives 6.0 s and a Speed of 100 / 6 = 16.7 % per second.
                                ApproxTravelTime = TimeLib.TimeFunctions.DeltaTimeSeconds(EndTime, BeginTime) - 0.5F;
                                if (ApproxTravelTime < 0.25F) ApproxTravelTime = 0.25F;
                                Speed = 100F / ApproxTravelTime;
                                BeginMeasureTime = true;
                            }
                        }
                        else
                        {
                            BeginMeasureTime = false;
                        }
                        if (CheckIfActuatorIsFullStopped(position, LastPosition, pressure, LastPressure, CheckIfCharging()))
                        {
                            if (++LpTimes >= StopTimes)
                            {
                                LpTimes = 0;

                                // The second end takes the process value opposite to the first:
                                // maximum for double-acting, minimum otherwise.
                                if (ChargeDirection)
                                {//stroke is normalized
                                    if (!SetPvMax())
                                    {
                                        ThreadResult = 2;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (!SetPvMin())
                                    {
                                        ThreadResult = 2;
                                        break;
                                    }
                                }
                                Java.Lang.Thread.Sleep(200);
                                // Stop sets abortEvent so the loop ends after this pass;
                                // ThreadResult is set to 1 afterwards because Stop clears it.
                                Stop();
                                ThreadResult = 1;
                            }
                        }
                        else
                        {
                            LpTimes = 0;
                        }
                        break;
                    default:
                        break;
                }
                // The breaks inside the switch leave only the switch; this one leaves the loop.
                if (ThreadResult == 2) break;
                // Clamps the bar value, since the formulas can pass 100: rising to 60000 in step 1
                // gives 50 + 91 = 141, shown as 100.
                if (StrokePercent > 100) StrokePercent = 100;
                if (StrokePercent < 0) StrokePercent = 0;
                progressView.StepTo(StrokePercent);
                LastPosition = position;
                LastPressure = pressure;
                Java.Lang.Thread.Sleep(200);
                iterationTimeout++;

                // More than 600 passes of at least 200 ms each, about 120 s, ends the run with
                // code 3.
                if (iterationTimeout > 600)
                {
                    ThreadResult = 3;
                    break;
                }

            }
            // Runs on every exit path, including abort and timeout, before the outcome is
            // reported.
            ActuatorChargeExit();
            progressView.End();

            switch (ThreadResult)
            {
                case 0:
                    {
                        RaiseEvent(FunctionStopped);
                        break;
                    }
                case 1:
                    {
                        // Only after success is the actuator sent to the EndPosition given to the
                        // constructor.
                        if (SetPosition != null) SetPosition(EndPosition);
                        RaiseEvent(TestOK);
                        break;
                    }
                case 2:
                    {
                        RaiseEvent(LowSensorRange);
                        break;
                    }
                case 3:
                    {
                        RaiseEvent(TestTimeOut);
                        break;
                    }
            }
        }

        /// <summary>
        /// Clears ThreadResult and sets abortEvent, so a call from outside makes the worker report
        /// FunctionStopped; the worker's own success path sets 1 after calling it.
        /// </summary>
        public void Stop()
        {
            ThreadResult = 0;
            initEvent.Reset();
            abortEvent.Set();
            progressView.End();
        }
    }
}
