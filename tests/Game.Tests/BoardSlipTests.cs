using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The board's slips that gave a wrong result, each shown with its right result.
[Collection("Engine")]
public class BoardSlipTests : IDisposable
{
	readonly GameMgr gm;

	public BoardSlipTests()
	{
		Engine.Reset();
		new GameObject("Board");
		gm = new GameObject("GameMgr").AddComponent<GameMgr>();
		gm.winInfo = new WinInfo();
		InGameData.ResetBreakInfo();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	bool IsAchieveGoal(GAME_GOAL goal)
	{
		MethodInfo m = typeof(GameMgr).GetMethod("IsAchieveGoal", BindingFlags.NonPublic | BindingFlags.Instance);
		return (bool)m.Invoke(gm, new object[] { goal });
	}

	static BreakInfo BrokenBlock(BLOCK_TYPE type, BLOCK_COLOR color)
	{
		BreakInfo info = new BreakInfo();
		info.isBreakBlock = true;
		info.blockType = type;
		info.blockColor = color;
		return info;
	}

	// A special goal is compared with the breaks of its own kind: breakSpecials[0] is RING.
	[Fact]
	public void RingGoalCountsRingBreaksNotLockBreaks()
	{
		gm.winInfo.breakSpecials[(int)BREAK_SPECIAL.RING] = 2;

		InGameData.AddBreakLockTileCount(2);
		Assert.False(IsAchieveGoal(GAME_GOAL.BREAK_SPECIAL));

		InGameData.AddBreakInfo(BrokenBlock(BLOCK_TYPE.CIRCLE, BLOCK_COLOR.C1));
		InGameData.AddBreakInfo(BrokenBlock(BLOCK_TYPE.CIRCLE, BLOCK_COLOR.C2));
		Assert.True(IsAchieveGoal(GAME_GOAL.BREAK_SPECIAL));
	}

	// Broken normal blocks count toward the collect-colour goal.
	[Fact]
	public void NormalBlockBreaksMeetTheColourGoal()
	{
		gm.winInfo.breakBlocks[(int)BLOCK_COLOR.C2] = 2;

		InGameData.AddBreakInfo(BrokenBlock(BLOCK_TYPE.NORMAL, BLOCK_COLOR.C2));
		Assert.False(IsAchieveGoal(GAME_GOAL.BREAK_NORMAL));

		InGameData.AddBreakInfo(BrokenBlock(BLOCK_TYPE.NORMAL, BLOCK_COLOR.C2));
		Assert.True(IsAchieveGoal(GAME_GOAL.BREAK_NORMAL));
	}

	// A cleared jelly counts once: the cell's reset before its next hit drops the flag.
	[Fact]
	public void ClearedJellyCountsOnce()
	{
		gm.winInfo.breakJellyCount = 2;
		BreakInfo info = new BreakInfo();
		info.isBreakJelly = true;
		InGameData.AddBreakInfo(info);

		BreakInfo.Reset(info);
		InGameData.AddBreakInfo(info);

		Assert.Equal(1, InGameData.GetBreakJellyCount());
		Assert.False(IsAchieveGoal(GAME_GOAL.BREAK_JELLY));
	}

	// Two same-colour neighbours in a line make the three-block match.
	[Fact]
	public void RunOfThreeIsAMatch()
	{
		List<Cell> none = new List<Cell>();
		Assert.True(MatchCondition.IsMatchCondition(MATCH_TYPE.THREE_MATCH, 0, 0, new List<Cell> { null, null }, none));
		Assert.False(MatchCondition.IsMatchCondition(MATCH_TYPE.THREE_MATCH, 0, 0, new List<Cell> { null }, none));
	}

	// A game out of moves offers the move continue the panel shows for FailType.Move.
	[Fact]
	public void OutOfMovesShowsAsMoveFailure()
	{
		ContinueInfo info = new ContinueInfo();
		info.failType = ContinueInfo.FailType.Move_Zero;

		Assert.True(info.failType == ContinueInfo.FailType.Move);
		Assert.Equal("C_Move_01", info.GetItemCode(true));
	}
}
