// Stands in for Android.OS.PowerManager (got with Context.GetSystemService(Context.PowerService)):
// wake locks that keep the screen on (dim or bright) while held.
using System;

namespace Android.OS
{
	[Flags]
	public enum WakeLockFlags
	{
		ScreenDim = 0x6,
		ScreenBright = 0xa
	}

	public sealed class PowerManager
	{
		internal PowerManager()
		{
		}

		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
		{
			return new WakeLock(levelAndFlags, tag);
		}

		public sealed class WakeLock
		{
			private readonly object _sync = new object();
			private bool _referenceCounted = true;
			private int _count;

			internal WakeLock(WakeLockFlags flags, string tag)
			{
				Flags = flags;
				Tag = tag;
			}

			public WakeLockFlags Flags { get; }

			public string Tag { get; }

			public bool IsHeld
			{
				get
				{
					lock (_sync)
						return _count > 0;
				}
			}

			/// <summary>
			/// Not reference counted, one Release frees any number of Acquire calls.
			/// </summary>
			public void SetReferenceCounted(bool value)
			{
				lock (_sync)
					_referenceCounted = value;
			}

			public void Acquire()
			{
				lock (_sync)
					_count = _referenceCounted ? _count + 1 : 1;
			}

			public void Release()
			{
				lock (_sync)
				{
					if (_count == 0 && _referenceCounted)
						throw new InvalidOperationException("WakeLock under-locked " + Tag);
					_count = _referenceCounted ? _count - 1 : 0;
				}
			}
		}
	}
}
