/*
 * The start: plays the OS's part in starting the app. It creates the Android head's (part 010)
 * activity, SmartDeviceCommunicator.Droid.MainActivity, and starts it (OnCreate: Forms.Init, App
 * from the container, LoadApplication). The console then shows the first page and takes commands
 * from standard input until `quit`, the end of the input or the app closing itself.
 *
 *   dotnet run --project examples/Start [-- --store FILE]
 *
 * --store names the file of the app's stored properties (default: in the user's local
 * application data folder); a new file is a first run.
 */
using StandIn.Screen;

namespace Start
{
	static class Program
	{
		static int Main(string[] args)
		{
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--store")
					PropertiesStore.File = args[i + 1];

			var activity = new SmartDeviceCommunicator.Droid.MainActivity();
			activity.PerformCreate(null);

			ConsoleScreen.Current.Run();
			return 0;
		}
	}
}
