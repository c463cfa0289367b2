using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;
[Collection("Engine")]
public class ScratchP4 : IDisposable
{
	readonly string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "scratch-" + Guid.NewGuid().ToString("N"));
	public void Dispose() { Launcher.Stop(); Engine.Reset(); Environment.SetEnvironmentVariable("LINE_USER", null); Environment.SetEnvironmentVariable("LINE_FRIENDS_FILE", null); }
	[Fact]
	public void Run()
	{
		Directory.CreateDirectory(data);
		string friends = System.IO.Path.Combine(data, "friends.json");
		File.WriteAllText(friends, "[{\"mid\":\"U100\",\"displayName\":\"Ann\",\"pictureUrl\":\"\",\"playsGame\":true},{\"mid\":\"U300\",\"displayName\":\"Cid\",\"pictureUrl\":\"\",\"playsGame\":false}]");
		Environment.SetEnvironmentVariable("LINE_USER", "U001");
		Environment.SetEnvironmentVariable("LINE_FRIENDS_FILE", friends);
		Play.Launch(data);
		var server = Launcher.Server;
		var me = server.NewUser("U001"); var ann = server.NewUser("U100");
		me.frontier = 3; me.stages[1] = new P_Stage { score = 9000, star = 3 }; me.stages[2] = new P_Stage { score = 4000, star = 1 }; ann.stages[1] = new P_Stage { score = 5000, star = 2 };
		ann.frontier = 2;
		me.mail["G1"] = new P_Mail { type = 20, text = "Gift", expiredTime = 7200, reward = "GOLD", amount = 500, options = new System.Collections.Generic.Dictionary<string, string>() };
		server.Users.Add("U001", me); server.Users.Add("U100", ann);
		Play.Feed("wait 5", "click btnBack", "wait 3", "click btnOk", "click btnStartWorld", "wait 8");
		string[] lines = File.ReadAllLines("/tmp/p4/input.txt");
		using (StreamWriter w = new StreamWriter("/tmp/p4/scratch.txt"))
			foreach (string l in lines) { w.WriteLine("> " + l); w.Write(Play.Feed(l)); }
	}
}
