using System;
using System.IO;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

// A stage prepared on the Ready screen, played on the board and finished, won and
// lost, started as the host starts and fed the player's input lines.
[Collection("Engine")]
public class PlayStageTests : ProgramRun
{
	[Fact]
	public void StageIsWonThenTheNextIsLost()
	{
		Play.Launch(data);
		Play.ToWorldMap();
		Play.Feed("click Stage_01/btnStage", "wait 2");
		string ready = Play.Feed("dump");
		Assert.Matches("pnlReady\n +lblStageNum \"1\"", ready);
		Assert.Contains("lblGoalMove \"2\"", ready);
		// A guest gets the LINE-login button in place of the ranking rows.
		Assert.Matches("pnlStageRanking\n +chkRanking \\(on\\)\n +btnLineLogin\n", ready);
		Assert.DoesNotContain("stagePassItems", ready);

		// Stage 1 opens on its fixed layout; two swaps (the first the tutorial's) make two matches of three and use both moves.
		string board = Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10", "dump");
		Assert.StartsWith("scene Game", board);
		Assert.Contains("board 7x7\n  1134123\n", board);
		Assert.Contains("lblMove \"2\"", board);
		Play.Stage1Tutorial();
		string won = Play.Feed("swipe 2 1 DOWN", "wait 12", "dump");
		Assert.Contains("pnlGameWin", won);
		Assert.Matches("lblStageNum \"1\"\n +lblScore \"[^\"]+\"\n +lblScoreNum \"[1-9][0-9,]*\"", won);

		// Next: the new best score, then the map with stage 1 cleared and stage 2 open on its Ready screen.
		Assert.Contains("pnlInGameResultInfo", Play.Feed("click btnNext", "wait 2", "dump"));
		string map = Play.Feed("click btnClose", "wait 10", "dump");
		Assert.StartsWith("scene StageSelect", map);
		Assert.Matches("Stage_01\n +imgPoint \\[WorldMap_Clear\\]", map);
		Assert.Matches("Stage_02\n +imgPoint \\[WorldMap_Select\\]", map);
		Assert.Matches("pnlReady\n +lblStageNum \"2\"", map);
		Assert.Equal(2, PlayerInfo.instance.currStage);

		// Stage 2 allows one move: after it the continue is offered, declined, and the game is over.
		string offer = Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10", "swipe 2 5 UP", "wait 5", "dump");
		Assert.Contains("pnlContinue", offer);
		string over = Play.Feed("click pnlContinue/btnBack", "wait 6", "dump");
		Assert.Matches("pnlGameOver\n +btnRetry\n +btnHome\n +goStageInfo\n +lblStage \"[^\"]*\"\n +lblStageNum \"2\"", over);
		string back = Play.Feed("click btnHome", "wait 10", "dump");
		Assert.StartsWith("scene StageSelect", back);
		Assert.Matches("Stage_02\n +imgPoint \\[WorldMap_Select\\]", back);
		Assert.Equal(2, PlayerInfo.instance.currStage);
	}

	// Stage 15, the first episode's gate, played from a record that has cleared stages 1 to 14: its win tells of
	// the episode's clear, then the gate's ticket panel offers to buy the next episode or ask friends for tickets; bought, it opens stage 16.
	const string Stage15 = "2 3 RIGHT|5 3 UP|3 0 UP|4 2 UP|4 2 UP|5 1 RIGHT|4 1 RIGHT|4 1 UP|0 6 RIGHT|0 4 UP|4 3 UP|4 2 UP|1 1 UP|0 3 RIGHT|1 2 UP|1 4 UP|2 2 RIGHT|3 4 UP|3 6 UP|3 5 UP|1 6 UP|0 6 RIGHT|4 6 RIGHT";

	[Fact]
	public void ClearingStage15ShowsTheEpisodeClearThenTheGate()
	{
		Assert.Contains("pnlGameWin", PlayFrom(15, Stage15));

		string popup = Play.Feed("click btnNext", "wait 2", "click btnClose", "wait 10", "dump");
		Assert.Contains("lblText \"Episode 1 cleared!\\nOpen the next episode.\"", popup);
		string gate = Play.Feed("click btnBack", "wait 2", "dump");
		Assert.Matches("pnlTicketNeed\n(.*\n)*? +btnBuy\n +lblCost \"30\"\n +btnFriend\n", gate);

		// Ruby opens the next episode; its first stage plays on that episode's background.
		string next = Play.Feed("click btnBuy", "wait 1", "click btnYes", "wait 7", "click btnReady", "wait 1", "click btnStart", "wait 10", "dump");
		Assert.StartsWith("scene Game", next);
		Assert.Equal(16, GameData.playStageNumber);
		Assert.NotNull(((GameBGMgr)UnityEngine.Object.FindObjectOfType(typeof(GameBGMgr))).bgObj);
	}

	// Stage 16, the last in the stage list, won for the first time: the server keeps it the current stage, and the map
	// shows it cleared and answers again, its button opening the Ready screen and a drag scrolling the map.
	const string Stage16 = "2 3 RIGHT|5 3 UP|0 6 RIGHT|0 4 UP|0 3 RIGHT|0 1 UP|0 4 RIGHT|1 2 RIGHT|1 2 RIGHT|2 2 RIGHT|0 3 RIGHT|2 0 RIGHT|1 4 RIGHT|1 4 RIGHT|2 0 RIGHT|0 5 RIGHT|1 2 RIGHT|3 2 UP|1 3 RIGHT|1 3 RIGHT|1 6 UP|3 2 UP|1 6 RIGHT|0 4 RIGHT|0 3 RIGHT|0 1 RIGHT|3 0 RIGHT|3 0 RIGHT|0 3 UP|2 2 RIGHT|6 5 UP|4 5 UP|0 4 UP|1 3 UP|2 4 UP|1 4 RIGHT";

	[Fact]
	public void FirstWinOfTheLastStageLeavesTheMapAnswering()
	{
		Assert.Contains("pnlGameWin", PlayFrom(16, Stage16));
		string map = Play.Feed("click btnNext", "wait 2", "click btnClose", "wait 10", "dump");
		Assert.Matches("Stage_16\n +imgPoint \\[WorldMap_Clear\\]", map);
		Assert.Matches("pnlReady\n +lblStageNum \"16\"", Play.Feed("click Stage_16/btnStage", "wait 2", "dump"));
		Assert.DoesNotContain("World2 <", map);
		Assert.Contains("World2 <", Play.Feed("click btnBackReady", "wait 2", "drag 0 -600", "wait 3", "dump"));
	}

	// A guest whose record has cleared the stages before this one, the first episode's gate opened when past it, plays
	// this stage from the map with the given swipes; returns the screen once the play has ended.
	string PlayFrom(int stage, string swipes)
	{
		Play.Launch(data);
		UserRecord me = Launcher.Server.NewUser("guest");
		me.frontier = stage;
		for (int n = 1; n < stage; n++) me.stages[n] = new P_Stage { score = 1000, star = 2 };
		if (stage > 15) me.episodes[15].unlockType = 2;
		Launcher.Server.Users.Add(me.userId, me);
		Play.ToWorldMap();
		Play.Feed("click Stage_" + stage.ToString("00") + "/btnStage", "wait 2", "click btnReady", "wait 1", "click btnStart", "wait 10");
		foreach (string swap in swipes.Split('|')) Play.Feed("swipe " + swap, "wait 3");
		return Play.Feed("wait 30", "dump");
	}
}
