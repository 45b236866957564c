// Stands in for Android's main (UI) thread and its looper: one thread running queued work in
// order, with a SynchronizationContext so that awaits made on it continue on it. Work posted from
// any thread (also from the UI thread itself) is queued and never run inline.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace StandIn.Screen
{
	public sealed class UiThread : SynchronizationContext
	{
		static readonly object gate = new object();
		static UiThread current;

		readonly BlockingCollection<Tuple<SendOrPostCallback, object>> queue = new BlockingCollection<Tuple<SendOrPostCallback, object>>();
		readonly Thread thread;
		int pending;

		UiThread()
		{
			thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
			thread.Start();
		}

		// The one UI thread of the process, started on first use.
		public static UiThread Current
		{
			get
			{
				lock (gate)
					return current ?? (current = new UiThread());
			}
		}

		// Called with each exception that escapes work run on the UI thread (on Android it would
		// end the app); the screen prints it.
		public static event Action<Exception> UnhandledException;

		public bool IsCurrent => Thread.CurrentThread == thread;

		void Loop()
		{
			SetSynchronizationContext(this);
			foreach (var item in queue.GetConsumingEnumerable())
			{
				try
				{
					item.Item1(item.Item2);
				}
				catch (Exception e)
				{
					var handler = UnhandledException;
					if (handler != null)
						handler(e);
					else
						Console.Error.WriteLine("!! unhandled exception on the UI thread: " + e);
				}
				finally
				{
					Interlocked.Decrement(ref pending);
				}
			}
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			Interlocked.Increment(ref pending);
			queue.Add(Tuple.Create(d, state));
		}

		// Runs the work on the UI thread and waits for it; inline when already there.
		public override void Send(SendOrPostCallback d, object state)
		{
			if (IsCurrent)
			{
				d(state);
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(_ =>
				{
					try
					{
						d(state);
					}
					catch (Exception e)
					{
						error = e;
					}
					finally
					{
						done.Set();
					}
				}, null);
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}

		public void Invoke(Action action)
		{
			Send(_ => action(), null);
		}

		public T Invoke<T>(Func<T> func)
		{
			T result = default(T);
			Send(_ => result = func(), null);
			return result;
		}

		// Waits until the queue has stayed empty for a short while (nothing queued, nothing
		// running); false when that did not happen within the timeout. Not for the UI thread.
		public bool WaitIdle(int timeoutMs = 10000)
		{
			var watch = Stopwatch.StartNew();
			int quiet = 0;
			while (watch.ElapsedMilliseconds < timeoutMs)
			{
				if (Volatile.Read(ref pending) == 0)
				{
					if (++quiet >= 3)
						return true;
				}
				else
					quiet = 0;
				Thread.Sleep(10);
			}
			return false;
		}
	}
}
