// Stands in for Xamarin.Forms' Android properties deserializer (IDeserializer behind
// Application.Properties): the properties are kept in a text file, one a line as
// key, CLR type and value, so that each value comes back as exactly the type it was stored as
// (a bool as bool, a byte as byte, a string as string). A value of a type it cannot keep stops the
// save with a warning, as on Android, and the file stays as it was.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace StandIn.Screen
{
	public class PropertiesStore : IDeserializer
	{
		// The file of the application's properties; the start example may name another.
		public static string File { get; set; } = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
			"SmartDeviceCommunicator", "PropertyStore.txt");

		public static string Directory => Path.GetDirectoryName(Path.GetFullPath(File));

		public Task<IDictionary<string, object>> DeserializePropertiesAsync()
		{
			IDictionary<string, object> properties = new Dictionary<string, object>();
			if (System.IO.File.Exists(File))
				foreach (var line in System.IO.File.ReadAllLines(File, Encoding.UTF8))
				{
					var parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					var type = parts[1].Length == 0 ? null : Type.GetType(Unescape(parts[1]));
					properties[Unescape(parts[0])] = type == null ? null : Convert.ChangeType(Unescape(parts[2]), type, CultureInfo.InvariantCulture);
				}
			return Task.FromResult(properties);
		}

		public Task SerializePropertiesAsync(IDictionary<string, object> properties)
		{
			var sb = new StringBuilder();
			foreach (var pair in properties)
			{
				var value = pair.Value;
				if (value != null && (!(value is IConvertible) || Type.GetTypeCode(value.GetType()) == TypeCode.Object))
				{
					ConsoleScreen.Current?.Print("(warning: could not save properties: " + value.GetType() + " under " + pair.Key + ")");
					return Task.CompletedTask;
				}
				string text = value is DateTime time ? time.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
				sb.Append(Escape(pair.Key)).Append('\t')
					.Append(Escape(value == null ? "" : value.GetType().FullName)).Append('\t')
					.Append(Escape(text)).Append('\n');
			}
			System.IO.Directory.CreateDirectory(Directory);
			System.IO.File.WriteAllText(File, sb.ToString(), new UTF8Encoding(false));
			return Task.CompletedTask;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}
}
