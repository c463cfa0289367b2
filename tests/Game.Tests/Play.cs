using System;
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

	// A guest's first run from the title to the world map: the language popup closed, start pressed,
	// the cut scene sat through.
	public static string ToWorldMap()
	{
		return Feed("wait 5", "click btnBack", "wait 3", "click btnStartWorld", "wait 8");
	}

	// Stage 1's tutorial from the board's start to open play: Edward's two lines clicked through, the character
	// in slot 1 tapped and its info closed, the swap the hand shows (2,5 up) and the talk that follows its skill.
	public static string Stage1Tutorial()
	{
		return Feed("click btnClick", "wait 1", "click btnClick", "wait 1", "click Chara_01_00", "wait 1", "click pnlCharaInfo/btnBack", "wait 2",
			"swipe 2 5 UP", "wait 3", "click btnClick", "wait 1");
	}

	public static string Feed(params string[] input)
	{
		StringWriter output = new StringWriter();
		foreach (string line in input) Launcher.Execute(line, output);
		return output.ToString();
	}
}

// A test class that runs the program: a data folder of its own, a guest unless the test names a LINE user,
// and the program stopped and its folder removed afterwards.
public abstract class ProgramRun : IDisposable
{
	protected readonly string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "run-" + Guid.NewGuid().ToString("N"));

	protected ProgramRun()
	{
		Environment.SetEnvironmentVariable("LINE_USER", null);
	}

	public void Dispose()
	{
		Launcher.Stop();
		Engine.Reset();
		Environment.SetEnvironmentVariable("LINE_USER", null);
		Environment.SetEnvironmentVariable("LINE_FRIENDS_FILE", null);
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}
}
