using System.IO;
using System.Reflection;
using Host;
using UnityEngine;

// Starts the program as the host does and feeds it the player's input lines.
public static class Play
{
	// A new run of the program on the data folder: the process-wide game state starts empty.
	public static void Launch(string data, string scene = "Init")
	{
		Launcher.Stop();
		Engine.Reset();
		typeof(PlayerInfo).GetField("_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Messenger.Cleanup();
		// Flags a new process starts with: offline until the server's INIT, a guest until the LINE profile says otherwise.
		NetworkManager.online = false;
		GameData.guestLogin = true;
		Launcher.Start(data, scene);
	}

	public static string Feed(params string[] input)
	{
		StringWriter output = new StringWriter();
		foreach (string line in input) Launcher.Execute(line, output);
		return output.ToString();
	}
}
