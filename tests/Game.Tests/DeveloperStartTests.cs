using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using Xunit;

// The developer's side of the game: a direct start in the Game scene (test login, offline play),
// analytics, the debug logs and the re-verification of the user on resume.
[Collection("Engine")]
public class DeveloperStartTests : ProgramRun
{
	// Stage 2 of a direct start: two matches that leave its goals unmet, then the continue panel's back button.
	const string LoseStage = "wait 5|swipe 2 5 UP|wait 3|swipe 2 1 DOWN|wait 10|click btnBack|wait 5";

	[Fact]
	public void DirectGameStartPlaysOfflineAndKeepsTheResultLocally()
	{
		Play.Launch(data, "Game");
		string screen = Play.Feed((LoseStage + "|dump").Split('|'));

		Assert.Contains("pnlGameOver", screen);
		Assert.Matches("lblStageNum \"2\"", screen);
		Assert.False(NetworkManager.online);
		Assert.Equal(1, PlayerPrefs.GetInt("Stage2_pCount"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stage2_fCount"));
		Assert.Equal(10, PlayerPrefs.GetInt("heart"));
	}

	[Fact]
	public void OfflineContinueShowsItsPriceAndPlayGoesOnWithItsMoves()
	{
		Play.Launch(data, "Game");
		// Stage 2's one move spent short of its goal: the continue's price comes from the catalogue table shipped for offline play.
		Assert.Contains("lblPriceNum \"9\"", Play.Feed("wait 5", "swipe 2 5 UP", "wait 10", "dump"));

		string screen = Play.Feed("click btnContinue", "wait 5", "swipe 2 1 DOWN", "wait 3", "dump");
		Assert.DoesNotContain("pnlContinue", screen);
		Assert.Contains("lblMove \"4\"", screen);
	}

	// Stage 2 of a direct start won with its one move: the win panel lists the rewards the game granted offline.
	[Fact]
	public void OfflineWinShowsItsRewards()
	{
		Play.Launch(data, "Game");
		string screen = Play.Feed("wait 5", "swipe 2 1 DOWN", "wait 12", "dump");
		Assert.Matches("Reward_00\n +imgIcon \\[Reward_Heart\\]\n +lblNum \"\\+1\"", screen);
	}

	[Fact]
	public void TestLoginSignsInAfterTheDirectStartRestarts()
	{
		Play.Launch(data, "Game");
		// On resume the server does not know the unsigned player: its error restarts the game at the title.
		string refused = Play.Feed("wait 5", "pause", "resume", "wait 3", "dump");
		Assert.Contains("pnlCommonPopup", refused);

		// OK on the error (and on the ruby refresh's, when it came apart), the first-run language popup, then start.
		Play.Feed("click btnOk", "wait 1", "click btnOk", "wait 8", "click btnBack", "wait 3", "click btnStartWorld", "wait 8");
		Assert.StartsWith("scene StageSelect", Play.Feed("dump"));
		Assert.Matches("^testID_[0-9]{1,8}$", GameData.localUser.userID);
		Assert.Equal(GameData.localUser.userID, PlayerPrefs.GetString("testLoginID"));
		Assert.True(NetworkManager.online);
	}

	[Fact]
	public void AnalyticsFollowLoginAndResumeWhileTheUserStaysVerified()
	{
		StringBuilder log = new StringBuilder();
		Play.Launch(data);
		Application.RegisterLogCallback((text, stack, type) => log.Append(text).Append('\n'));
		Play.ToWorldMap();
		string resumed = Play.Feed("pause", "resume", "wait 2", "dump");

		string calls = log.ToString();
		Assert.Contains("Growthy.setLoginUser(\"" + GameData.localUser.userID + "\", ", calls);
		Assert.Equal(2, Regex.Matches(calls, @"Growthy\.start\(\)").Count);
		Assert.Contains("SEND > cmd : VERIFY_USER", calls);
		Assert.DoesNotContain("pnlCommonPopup", resumed);
	}

	[Fact]
	public void DebugLogsReachTheLogServerAndThePacketDump()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Task<string> received = Task.Run(() =>
		{
			StringBuilder text = new StringBuilder();
			byte[] buffer = new byte[4096];
			using (TcpClient client = listener.AcceptTcpClient())
				for (int n; !text.ToString().Contains("cmd : AUTH") && (n = client.GetStream().Read(buffer, 0, buffer.Length)) > 0; )
					text.Append(Encoding.UTF8.GetString(buffer, 0, n));
			return text.ToString();
		});
		try
		{
			Play.Launch(data);
			// The developer's settings: the log server at this machine, the server link on a test server.
			LormevexServer.instance._targetServer = LormevexServer.SERVER.ALPHA;
			GameObject go = new GameObject("ELogNet");
			go.SetActive(false);
			ELog elog = go.AddComponent<ELog>();
			elog.mode = ELog.MODE.NETWOLK;
			elog.ServerIPAdress = "127.0.0.1";
			elog.ServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			go.SetActive(true);
			Play.Feed("wait 5", "click btnBack", "wait 3");

			Assert.True(received.Wait(5000));
			Assert.Contains("I/:/SEND > cmd : AUTH", received.Result);
			string[] dumps = Directory.GetFiles(System.IO.Path.Combine(Application.temporaryCachePath, "log"));
			Assert.Contains(dumps, f => f.EndsWith("_SND_AUTH.txt"));
			Assert.Contains(dumps, f => f.EndsWith("_RCV_INIT.txt"));
		}
		finally { listener.Stop(); }
	}

	[Fact]
	public void OfflineProgressSurvivesARelaunch()
	{
		Play.Launch(data, "Game");
		Play.Feed("wait 5");
		PlayerInfo.instance.SetGameOverPlayerInfo(1);

		Play.Launch(data, "Game");
		PlayerInfo.instance.LoadLocalDatas();
		Assert.Equal(1, PlayerInfo.instance.GetStageResult(1).failCount);
		Assert.Equal(1, PlayerInfo.instance.currStage);
	}
}
