/*
 * Runs a stepped setpoint test on a device: a setpoint table climbs from the begin value to the
 * end value in fixed steps, then descends back, and is optionally mirrored as 100 minus each
 * value. TestStart starts a worker thread and a recurring UI timer. Each timer tick lets the
 * worker advance one point; between ticks it keeps writing the current setpoint and logging the
 * sample the read/write delegate returns. After every sample, ResultsCalculate rebuilds the
 * overshoot statistics from the whole log and OnDataRefresh fires; OnEndTest follows the last
 * point, and OnTestAborted follows an early stop.
 */
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Console = System.Console;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
	public class DynamicTest
	{
		//Static test data

		public float BeginValue;
		public float EndValue;
		public float StepValue;
		public float TimeInterval;

		//Function for read and write, 
		public delegate DynamicTestDataStruct ReadWriteDataDel(float position);

		/// <summary>
		/// Bound in the constructor to the device's set-position-and-read call: given a setpoint,
		/// it returns one sample.
		/// </summary>
		ReadWriteDataDel ReadWriteDynamicTestData;

		//Dynamic test data
		public struct DynamicTestDataStruct
		{
			public float SP;
			public float PV;
			public float PP;
			public DateTime time;
			public bool RevIN;
		}

		/// <summary>
		/// Appended by the worker thread on every loop pass; ResultsCalculate rescans it from the
		/// start each time.
		/// </summary>
		public List<DynamicTestDataStruct> DynamicTestData;
		public int PointsNo;
		public float progress = 0;
		public int status = 0;

		/// <summary>
		/// This is signal to store new datas
		/// </summary>
		private bool TimerTick = false;

		/// <summary>
		/// Index into SPTable; only NextPoint advances it.
		/// </summary>
		public int ActualPoint = 0;
		public float[] SPTable;

		bool RevIN;

		protected float deltaprogress;

		private void RaiseEvent(EventHandler<EventArgs> e)
		{
			if (e != null)
			{
				var args = new EventArgs();
				e(this, args);
			}
		}

		public EventHandler<EventArgs> OnEndTest;
		public EventHandler<EventArgs> OnDataRefresh;
		public EventHandler<EventArgs> OnTestAborted;

		Java.Lang.Thread myThread;
		/// <summary>
		/// initEvent gates the worker's start, abortEvent is set by TestStop, and
		/// ExternalAbortEvent comes from the caller; either abort event ends the worker loop.
		/// </summary>
		ManualResetEvent initEvent = new ManualResetEvent(false);
		ManualResetEvent abortEvent = new ManualResetEvent(false);
		ManualResetEvent ExternalAbortEvent;

		/// <summary>
		/// Returned by the timer callback; it turns false when the worker exits, so the timer stops
		/// at its next tick.
		/// </summary>
		bool TimerRecurring = false;

		/// <summary>
		/// Overshoots are percentages of StepValue, see RelativeOverShoot.
		/// </summary>
		public float MaxOvershootRise = 0, MaxOvershootFall = 0, AvgOvershootRise = 0, AvgOvershootFall = 0;
		float AvgOvershootRiseSum = 0, AvgOvershootFallSum = 0;

		public float RiseSpeed = 0, FallingSpeed = 0;

		public DynamicTest(Common.ApisDevice Apis, float BeginValue, float EndValue, bool RevIN, float StepValue, float TimeInterval, ManualResetEvent abortEvent)
		{
			ExternalAbortEvent = abortEvent;
			this.BeginValue = BeginValue;
			this.EndValue = EndValue;
			this.RevIN = RevIN;
			this.TimeInterval = TimeInterval;
			this.StepValue = StepValue;
			ReadWriteDynamicTestData = Apis.SetPositionReadPVPP;

			//generate SP table
			int halfpoints = (int)(Math.Abs(EndValue - BeginValue) / StepValue);
			// Example: begin 20, end 80, step 20 gives halfpoints 3 and PointsNo 7, filled as 20,
			// 40, 60, 80, 60, 40, 20.
			PointsNo = 2 * (halfpoints + 1) - 1;
			SPTable = new float[PointsNo];
			SPTable[0] = BeginValue;
			for (int i = 1; i < (halfpoints + 1); i++)
			{
				if (BeginValue < EndValue)
					SPTable[i] = SPTable[i - 1] + StepValue;
				else
					SPTable[i] = SPTable[i - 1] - StepValue;
			}

			// Mirrors the rising half after the peak, so the descent repeats each rising value
			// except the peak.
			for (int i = 0; i < halfpoints; i++)
				SPTable[i + halfpoints + 1] = SPTable[halfpoints - i - 1];

			// With RevIN the example table becomes 80, 60, 40, 20, 40, 60, 80.
			if (RevIN)
				for (int i = 0; i < SPTable.Length; i++)
					SPTable[i] = 100 - SPTable[i];

			//data inicialization
			DynamicTestData = new List<DynamicTestDataStruct>();
			// For 7 points each step adds 16.67 percent. When the span is under one step, PointsNo
			// is 1, the float division gives infinity, and NextPoint clamps progress to 100.
			deltaprogress = 100.0f / (PointsNo - 1);
		}

		/// <summary>
		/// Get next value of SP
		/// </summary>
		public float SPvalue
		{
			get
			{
				// Returns 0 once ActualPoint has passed the last entry.
				if (ActualPoint < SPTable.Length)
					return SPTable[ActualPoint];
				else
					return 0;
			}
		}


		/// <summary>
		/// This function echange actual point to next
		/// </summary>
		/// <returns></returns>
		public bool NextPoint()
		{
			progress = progress + deltaprogress;
			if (progress < 0) progress = 0;
			if (progress > 100) progress = 100;

			// With 7 points, six calls return true and reach index 6; the seventh call stops the
			// test and raises OnEndTest.
			if (++ActualPoint < PointsNo)
			{
				return true;
			}
			else
			{
				TestStop();
				RaiseEvent(OnEndTest);
				return false;
			}
		}

		/// <summary>
		/// Start test
		/// </summary>
		public void TestStart()
		{
			// The worker blocks on initEvent until this call sets it; abortEvent is reset so a
			// previous stop does not end the new run at once.
			initEvent.Set();
			abortEvent.Reset();
			myThread = new Java.Lang.Thread(myThreadRun);
			myThread.Start();

			TimerRecurring = true;
			// TimeInterval is in seconds; the timer repeats while myTimer_Elapsed returns true.
			Device.StartTimer(TimeSpan.FromMilliseconds(TimeInterval * 1000.0), myTimer_Elapsed);
		}

		private bool myTimer_Elapsed()
		{
			TimerTick = true;
			return TimerRecurring;
		}



		/// <summary>
		/// Stop test
		/// </summary>
		public void TestStop()
		{
			initEvent.Reset();
			abortEvent.Set();
		}

		void myThreadRun()
		{
			DynamicTestDataStruct newData;
			initEvent.WaitOne();
			// Both events are polled with a zero timeout, so the loop never blocks and samples as
			// fast as the delegate returns.
			while ((!abortEvent.WaitOne(0)) & (!ExternalAbortEvent.WaitOne(0)))
			{
				if (TimerTick)
				{
					TimerTick = false;

					// On a tick, the next setpoint is written, but the record is labelled with the
					// setpoint that was active before the step.
					if (NextPoint())
					{
						newData = ReadWriteDynamicTestData(SPvalue);
						newData.SP = SPTable[ActualPoint - 1];
						DynamicTestData.Add(newData);
					}
				}
				else
				{
					// Between ticks, the current setpoint is written again and the sample is
					// stored as returned.
					newData = ReadWriteDynamicTestData(SPvalue);
					DynamicTestData.Add(newData);

				}

				ResultsCalculate();
				RaiseEvent(OnDataRefresh);

			}

			TimerRecurring = false;
			// A normal finish leaves ActualPoint equal to PointsNo, so only an early stop raises
			// OnTestAborted.
			if (ActualPoint < PointsNo - 1) RaiseEvent(OnTestAborted);

		}

		public float RelativeOverShoot(float Overshoot)
		{
			// Example: step 20 and overshoot 3 give 15.
			return Overshoot * 100 / StepValue;
		}

		public void ResultsCalculate()
		{
			//count of no zero overshoots
			int InCountRise = 0, InCountFall = 0;

			//actual overshoot
			float ActOvershootRise = 0, ActOvershootFall = 0;

			// Every result is rebuilt from the full log on each call.
			AvgOvershootFallSum = 0;
			AvgOvershootRiseSum = 0;
			MaxOvershootFall = 0;
			MaxOvershootRise = 0;
			float ActMaximum = 0;
			float ActMinimum = 100;
			bool Rising = false;

			int InPointsNo;

			//find overshoots
			for (int i = 1; i < DynamicTestData.Count; i++)
			{

				// A change of SP starts a new segment; its direction comes from comparing it with
				// the previous SP.
				if (DynamicTestData[i].SP != DynamicTestData[i - 1].SP)
				{
					ActMaximum = 0;
					ActMinimum = 100;
					ActOvershootRise = 0;
					ActOvershootFall = 0;

					if ((DynamicTestData[i].SP) > (DynamicTestData[i - 1].SP))
						Rising = true;
					if ((DynamicTestData[i].SP) < (DynamicTestData[i - 1].SP))
						Rising = false;

					InPointsNo = 0;


					// Scans the segment until the next SP change or until the record before the
					// last one, tracking the PV maximum and minimum.
					while (i + 1 < DynamicTestData.Count)
					{
						InPointsNo++;
						if (!RevIN)
						{
							if (DynamicTestData[i].PV > ActMaximum)
								ActMaximum = DynamicTestData[i].PV;

							if (DynamicTestData[i].PV < ActMinimum)
								ActMinimum = DynamicTestData[i].PV;
						}
						else
						{
							// With RevIN, PV is mirrored the same way the setpoint table was.
							if ((100 - DynamicTestData[i].PV) > ActMaximum)
								ActMaximum = (100 - DynamicTestData[i].PV);
							if ((100 - DynamicTestData[i].PV) < ActMinimum)
								ActMinimum = (100 - DynamicTestData[i].PV);
						}

						if (Rising)
						{
							// A rising overshoot is the peak PV above SP: SP 60, peak 63, step 20
							// gives 15.
							if (RelativeOverShoot(ActMaximum - DynamicTestData[i].SP) > MaxOvershootRise)
								MaxOvershootRise = RelativeOverShoot(ActMaximum - DynamicTestData[i].SP);
							if (RelativeOverShoot(ActMaximum - DynamicTestData[i].SP) > ActOvershootRise)
								ActOvershootRise = RelativeOverShoot(ActMaximum - DynamicTestData[i].SP);
						}
						else
						{
							if (RelativeOverShoot(DynamicTestData[i].SP - ActMinimum) > MaxOvershootFall)
							{
								MaxOvershootFall = RelativeOverShoot(DynamicTestData[i].SP - ActMinimum);
							}

							if (RelativeOverShoot(DynamicTestData[i].SP - ActMinimum) > ActOvershootFall)
								ActOvershootFall = RelativeOverShoot(DynamicTestData[i].SP - ActMinimum);
						}
						// Breaking here leaves i on the segment's last record, so the outer loop's
						// increment lands on the first record of the next segment.
						if (DynamicTestData[i + 1].SP != DynamicTestData[i].SP)
						{
							break;
						}
						i++;
					}

					// Only segments with more than two scanned samples count toward the averages.
					if (InPointsNo > 2)
					{
						if (Rising)
						{
							AvgOvershootRiseSum += ActOvershootRise;
							InCountRise++;
						}
						else
						{
							AvgOvershootFallSum += ActOvershootFall;
							InCountFall++;
						}
					}
				}
			}

			//Count avg overshoots
			if (InCountRise > 0) AvgOvershootRise = AvgOvershootRiseSum / InCountRise;
			// When no segment qualified, an average is not reset and keeps its value from the
			// previous call.
			if (InCountFall > 0) AvgOvershootFall = AvgOvershootFallSum / InCountFall;


		}
	}
}
