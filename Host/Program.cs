// The headless start: runs the game from scene Init and reads the player's input lines from stdin.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(data))
				data = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
			Launcher.Start(data, args.Length > 0 ? args[0] : "Init");
			string line;
			while (!Launcher.Quitting && (line = Console.ReadLine()) != null)
				Launcher.Execute(line, Console.Out);
			Launcher.Stop();
			return 0;
		}
	}
}
