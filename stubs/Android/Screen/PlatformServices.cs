// Stands in for Xamarin.Forms' Android platform services (Device.PlatformServices) and device
// info: main-thread dispatch onto the console's UI thread, timers, the loaded assemblies, named
// font sizes as Android gives them, and a phone screen of 360 x 640 dip at density 3.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn.Screen
{
	public class ConsolePlatformServices : IPlatformServices
	{
		static readonly HashSet<Timer> timers = new HashSet<Timer>();

		public bool IsInvokeRequired => !UiThread.Current.IsCurrent;

		public string RuntimePlatform => Device.Android;

		/// <summary>
		/// Always Light in this stub, unlike Android, which follows the device's night mode.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public void BeginInvokeOnMainThread(Action action)
		{
			UiThread.Current.Post(_ => action(), null);
		}

		public Ticker CreateTicker()
		{
			return new ConsoleTicker();
		}

		public Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input)
		{
			return GetMD5Hash(input);
		}

		public string GetMD5Hash(string input)
		{
			using (var md5 = MD5.Create())
			{
				var sb = new StringBuilder();
				foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro:
					return 10;
				case NamedSize.Small:
					return 14;
				case NamedSize.Medium:
					return 17;
				case NamedSize.Large:
					return 22;
				case NamedSize.Body:
					return 16;
				case NamedSize.Caption:
					return 12;
				case NamedSize.Header:
					return 96;
				case NamedSize.Subtitle:
					return 16;
				case NamedSize.Title:
					return 24;
				default:
					return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
			}
		}

		public Color GetNamedColor(string name)
		{
			return Color.Default;
		}

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			return new HttpClient().GetStreamAsync(uri, cancellationToken);
		}

		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			return new DirectoryStore(PropertiesStore.Directory);
		}

		public void OpenUriAction(Uri uri)
		{
			// Only prints a line in this stub, whereas Android starts an activity to view the URI.
			ConsoleScreen.Current?.Print("(open " + uri + ")");
		}

		// As Android's Handler: the callback runs on the UI thread after each interval for as
		// long as it returns true.
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => UiThread.Current.Post(__ =>
			{
				if (callback())
					timer.Change(interval, Timeout.InfiniteTimeSpan);
				else
				{
					lock (timers)
						timers.Remove(timer);
					timer.Dispose();
				}
			}, null));
			lock (timers)
				timers.Add(timer);
			timer.Change(interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication()
		{
			ConsoleScreen.Current?.Finish();
		}

		// A view's own size: text at about 0.55 of the font size a character, one line high, or
		// 40 dip square for views without text.
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			// Estimated from the text alone, while Android measures the native view;
			// heightConstraint is ignored here.
			string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text;
			double fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? 14;
			var size = text == null ? new Size(40, 40) : new Size(Math.Min(text.Length * fontSize * 0.55, widthConstraint), fontSize * 1.3);
			return new SizeRequest(size);
		}
	}

	// Drives Forms' animations from a timer on the UI thread, one frame each 16 ms.
	class ConsoleTicker : Ticker
	{
		Timer timer;

		protected override void EnableTimer()
		{
			timer = new Timer(_ => UiThread.Current.Post(__ => SendSignals(-1), null), null, 16, 16);
		}

		protected override void DisableTimer()
		{
			timer?.Dispose();
			timer = null;
		}
	}

	class ConsoleDeviceInfo : DeviceInfo
	{
		readonly Android.Util.DisplayMetrics metrics;

		public ConsoleDeviceInfo(Android.Util.DisplayMetrics metrics)
		{
			this.metrics = metrics;
		}

		public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);

		public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);

		public override double ScalingFactor => metrics.Density;
	}

	// The application's own storage: a folder on disk.
	class DirectoryStore : IIsolatedStorageFile
	{
		readonly string root;

		public DirectoryStore(string root)
		{
			this.root = root;
		}

		string Full(string path)
		{
			return Path.Combine(root, path);
		}

		public Task CreateDirectoryAsync(string path)
		{
			System.IO.Directory.CreateDirectory(Full(path));
			return Task.CompletedTask;
		}

		public Task<bool> GetDirectoryExistsAsync(string path)
		{
			return Task.FromResult(System.IO.Directory.Exists(Full(path)));
		}

		public Task<bool> GetFileExistsAsync(string path)
		{
			return Task.FromResult(File.Exists(Full(path)));
		}

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
		{
			return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
		}

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
		{
			return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
		}

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
		}
	}
}
