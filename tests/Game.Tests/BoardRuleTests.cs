using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// The board rules play rests on, on stage 1 as the Game scene builds it (fixed layout, two moves,
// 100 points for the first star), with swaps fed as the host's swipes. Its tutorial's talk is clicked
// through and slot 1's character info opened and closed; its hand then allows only the first swap, 2,5 up,
// whose skill talk waits for a click.
[Collection("Engine")]
public class BoardRuleTests : ProgramRun
{
	GameMgr gm;

	public BoardRuleTests()
	{
		Play.Launch(data);
		Play.ToWorldMap();
		Play.Feed("click Stage_01/btnStage", "wait 2",
			"click btnReady", "wait 1", "click btnStart", "wait 10", "click btnClick", "wait 1", "click btnClick", "wait 1",
			"click Chara_01_00", "wait 1", "click pnlCharaInfo/btnBack", "wait 2");
		gm = GameMgr.instance;
	}

	void Paint(int x, int y, BLOCK_COLOR color)
	{
		gm.GetCell(x, y).block.blockColor = color;
	}

	BLOCK_TYPE TypeAt(int x, int y)
	{
		return gm.GetCell(x, y).block.blockType;
	}

	static string Grid(string screen)
	{
		return screen.Substring(screen.IndexOf("board ", StringComparison.Ordinal));
	}

	[Fact]
	public void ThreeInARowClearsScoresAndRefills()
	{
		string board = Play.Feed("swipe 2 5 UP", "wait 5", "dump");

		Assert.Equal(1, InGameData.GetMove());
		Assert.True(InGameData.GetScore() >= 60);
		Assert.DoesNotContain(".", Grid(board));
		Assert.DoesNotContain("  1134123\n", board);
		Assert.Contains("  3422341\n  2234123\n", board);
	}

	[Fact]
	public void SwapWithoutMatchGoesBackAndCostsNoMove()
	{
		string before = Grid(Play.Feed("swipe 2 5 UP", "wait 3", "click btnClick", "wait 1", "dump"));
		int score = InGameData.GetScore();
		string after = Grid(Play.Feed("swipe 6 0 UP", "wait 2", "dump"));

		Assert.Equal(before, after);
		Assert.Equal(1, InGameData.GetMove());
		Assert.Equal(score, InGameData.GetScore());
	}

	// Five in the top row (1 1 _ 1 1 with a 1 below the gap) leave a rainbow, four in the bottom row
	// (2 2 _ 2 with a 2 above the gap) a ring; the top goes first, as clearing the bottom moves the rows above.
	[Fact]
	public void LongerRunsLeaveSpecialBlocks()
	{
		Paint(3, 6, BLOCK_COLOR.C1);
		Paint(4, 6, BLOCK_COLOR.C1);
		Play.Feed("swipe 2 5 UP", "wait 0.3");
		Assert.Equal(BLOCK_TYPE.RAINBOW, TypeAt(2, 6));
		// All five blocks score, as the four and T matches sum theirs: 5 x 20 at combo 1.
		Assert.Equal(100, InGameData.GetScore());

		Paint(3, 0, BLOCK_COLOR.C2);
		Play.Feed("wait 4", "click btnClick", "wait 1", "swipe 2 1 DOWN", "wait 1");
		Assert.Equal(BLOCK_TYPE.CIRCLE, TypeAt(2, 0));
	}

	[Fact]
	public void LastMoveWithoutTheGoalOffersTheContinue()
	{
		gm.winInfo.scoreStar1 = 100000;
		Play.Feed("swipe 2 5 UP", "wait 3", "click btnClick", "wait 1", "swipe 2 1 DOWN", "wait 8");

		Assert.Equal(PLAY_STATE.CONTINUE, gm.playState);
		Assert.Equal(ContinueInfo.FailType.Move_Zero, InGameData.continueInfo.failType);
	}

	// Offline the continue is given at once, with no purchase question after it.
	[Fact]
	public void OfflineContinueAsksNoPurchase()
	{
		gm.winInfo.scoreStar1 = 100000;
		Play.Feed("swipe 2 5 UP", "wait 3", "click btnClick", "wait 1", "swipe 2 1 DOWN", "wait 8");
		NetworkManager.online = false;
		string screen = Play.Feed("click pnlContinue/btnContinue", "wait 3", "dump");

		Assert.Equal(PLAY_STATE.PLAY, gm.playState);
		Assert.DoesNotContain("pnlCommonPopup", screen);
	}

	// A ring swapped with a cross scores the cells it clears with the ring-cross multiplier.
	[Fact]
	public void RingCrossMergeUsesItsOwnMultiplier()
	{
		ScoreData.instance.mergeCrossCrossMult = 0;
		ScoreData.instance.mergeRingCrossMult = 1;
		Play.Feed("swipe 2 5 UP", "wait 3", "click btnClick", "wait 1");
		int score = InGameData.GetScore();
		gm.GetCell(3, 3).block.blockType = BLOCK_TYPE.CIRCLE;
		gm.GetCell(4, 3).block.blockType = BLOCK_TYPE.CROSS;
		Play.Feed("swipe 3 3 RIGHT", "wait 0.5");

		Assert.True(InGameData.GetScore() - score > (int)ScoreData.instance.mergeRingCross);
	}

	[Fact]
	public void GoalReachedEndsTheStageAtOnceWhenTheStageSaysSo()
	{
		// The first match of three scores 60.
		gm.winInfo.scoreStar1 = 60;
		gm.winInfo.reachGoalGameEnd = true;
		Play.Feed("swipe 2 5 UP", "wait 3", "click btnClick", "wait 1");

		Assert.Equal(PLAY_STATE.WIN, gm.playState);
		Assert.Equal(1, InGameData.GetMove());
	}

	// On a gold stage the gold spreads from an L-shaped match along both its arms: the column goes on to the
	// board's top after the row's two sides have reached the walls.
	[Fact]
	public void GoldSpreadsAlongBothArmsOfAnLShapedMatch()
	{
		Play.Feed("swipe 2 5 UP", "wait 5", "click btnClick", "wait 1");
		gm.winInfo.goal2 = GAME_GOAL.FILL_GOLD_TILE;
		// Four colours in 2 x 2 tiles leave no run of three; C5 lies at 1,0 2,0 3,1 3,2 and 4,0, which moves in at 3,0.
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
				Paint(x, y, (BLOCK_COLOR)(x % 2 + 2 * (y % 2)));
		Paint(1, 0, BLOCK_COLOR.C5);
		Paint(2, 0, BLOCK_COLOR.C5);
		Paint(3, 1, BLOCK_COLOR.C5);
		Paint(3, 2, BLOCK_COLOR.C5);
		Paint(4, 0, BLOCK_COLOR.C5);
		Play.Feed("swipe 4 0 LEFT", "wait 4");

		for (int x = 0; x < 7; x++) Assert.Equal(1, gm.GetCell(x, 0).tile.fillGoldTile);
		for (int y = 1; y < 7; y++) Assert.Equal(1, gm.GetCell(3, y).tile.fillGoldTile);
	}
}
