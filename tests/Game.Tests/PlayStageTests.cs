using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// Jobs 13 and 41: a stage prepared on the Ready screen, played on the board and finished, won and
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

		// Stage 1 opens on its fixed layout; two swaps make two matches of three and use both moves.
		string board = Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10", "dump");
		Assert.StartsWith("scene Game", board);
		Assert.Contains("board 7x7\n  1134123\n", board);
		Assert.Contains("lblMove \"2\"", board);
		string won = Play.Feed("swipe 2 5 UP", "wait 3", "swipe 2 1 DOWN", "wait 12", "dump");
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
}
