/*
 * The tests write GameData's static state, so each one clears it and names the local user "me"
 * before running, and clears it again afterwards. Each timer test sets a period and a refresh time
 * in the past, and expects the period minus the seconds since then, never below zero.
 */
using System;
using lormevex;
using Xunit;

// Shared state the heart, mail and ranking screens read: timers count down from what the server
// last said, and the player's rank is looked up in the stage's lists.
public class GameDataTests : IDisposable
{
	public GameDataTests()
	{
		GameData.ClearData();
		GameData.localUser.userID = "me";
	}

	public void Dispose()
	{
		GameData.ClearData();
	}

	[Fact]
	public void NextHeartTimeCountsDownFromTheServersValueAndStopsAtZero()
	{
		GAME_DATA.lifeTime = 600;
		GAME_DATA.lifeTimeRefreshDate = DateTime.Now.AddSeconds(-100);
		// 600 minus 100 seconds gives 500; the range allows for a second passing before the call.
		Assert.InRange(GameData.getNextHeartTime(), 499, 500);

		GAME_DATA.lifeTimeRefreshDate = DateTime.Now.AddSeconds(-700);
		// 600 minus 700 would be negative, so the result is held at zero.
		Assert.Equal(0, GameData.getNextHeartTime());
	}

	[Fact]
	public void FriendMailTimersCountDownPerFriendAndKind()
	{
		GameUser friend = new GameUser { userID = "f1" };
		friend.nextSendHeartTime = 3600;
		friend.updatedSendHeartDate = DateTime.Now.AddSeconds(-600);
		friend.nextRequestHeartTime = 60;
		friend.updatedRequestHeartDate = DateTime.Now.AddSeconds(-600);
		friend.nextRequestTicketTime = 120;
		friend.updatedRequestTicketDate = DateTime.Now;
		GameData.appFriends.Add(friend.userID, friend);

		// 3600 minus 600 gives 3000, while the 60-second request timer has run out and gives 0.
		Assert.InRange(GameData.GetSendHeartTime("f1"), 2999, 3000);
		Assert.Equal(0, GameData.GetRequestHeartTime("f1"));
		Assert.InRange(GameData.GetRequestTicketTime("f1"), 119, 120);
		// A user who is not in appFriends gives 0 rather than an error.
		Assert.Equal(0, GameData.GetSendHeartTime("stranger"));
	}

	[Fact]
	public void MyRankingIsMyEntryInTheStageListsOrMinusOne()
	{
		// A stage with no entry in stagePassDic gives -1.
		Assert.Equal(-1, GameData.GetMyRanking(7));

		StagePassData pass = new StagePassData { stageNumber = 7 };
		pass.topScore = new[] { new P_StageScore { userId = "f1", score = 900, rank = 1 } };
		pass.nearScore = new[] {
			new P_StageScore { userId = "f2", score = 800, rank = 2 },
			new P_StageScore { userId = "me", score = 700, rank = 3 },
		};
		GameData.stagePassDic[7] = pass;
		// "me" is found in nearScore, so its rank of 3 is returned.
		Assert.Equal(3, GameData.GetMyRanking(7));

		pass.nearScore = null;
		// A null nearScore is skipped without error; "me" is not in topScore, so the result is -1.
		Assert.Equal(-1, GameData.GetMyRanking(7));
	}
}
