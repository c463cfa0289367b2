using System;
using System.Collections.Generic;
using lormevex;

/// <summary>
/// Shared state of the running game: the stage being played, the login flags, the local user and
/// friends, mail, rankings and the other values the server replies fill in. Texts, popups, the
/// invite count and app friends are the older GAME_DATA's own fields, reached under these names.
/// </summary>
public static class GameData
{
	public static int playStageNumber;
	// A test login skips the LINE steps that set this, and plays with no friends, as a guest.
	public static bool guestLogin = true;
	public static GameUser localUser = new GameUser();

	public static Dictionary<string, string> textDatas { get { return GAME_DATA.textDatas; } set { GAME_DATA.textDatas = value; } }
	public static P_Popup[] popupList { get { return GAME_DATA.popupList; } set { GAME_DATA.popupList = value; } }

	// Friends
	public static Dictionary<string, GameUser> appFriends { get { return GAME_DATA.appFriendDic; } set { GAME_DATA.appFriendDic = value; } }
	public static Dictionary<string, GameUser> noneAppFriends = new Dictionary<string, GameUser>();
	public static int invitedCount { get { return GAME_DATA.invitedCount; } set { GAME_DATA.invitedCount = value; } }
	public static int invitedCount_01;
	public static int invitedCount_02;
	public static int invitedCount_03;
	public static bool inviteRewardFlag;
	public static int inviteRewardGold;
	public static Dictionary<string, string> imageUrls = new Dictionary<string, string>();

	// Mail
	public static int messagesCount;
	public static Dictionary<string, P_Mail> mailList = new Dictionary<string, P_Mail>();
	public static List<MailRewadData> mailRewards = new List<MailRewadData>();

	// Stages
	public static Dictionary<int, StagePassData> stagePassDic = new Dictionary<int, StagePassData>();
	public static Dictionary<int, StageOnData> stageOnDic = new Dictionary<int, StageOnData>();
	public static int episodeOpenStage;

	// Badges, friend points, coupon
	public static int maxBadge = 10;
	public static int badgeLevel;
	public static int maxFP;
	public static bool couponUserFlag;

	public static List<string> useStartItems = new List<string>();

	/// <summary>
	/// The local user, then non-app friends, then GAME_DATA's app friends and LINE friends; null
	/// (with GAME_DATA's warning) for anyone else.
	/// </summary>
	public static GameUser getGameUser(string id)
	{
		if (localUser.userID == id)
			return localUser;
		if (noneAppFriends.ContainsKey(id))
			return noneAppFriends[id];
		return GAME_DATA.getUser(id);
	}

	/// <summary>
	/// The player's rank in the stage's lists, -1 when the stage or the player is not listed.
	/// </summary>
	public static int GetMyRanking(int stage)
	{
		if (!stagePassDic.ContainsKey(stage))
			return -1;
		StagePassData data = stagePassDic[stage];
		foreach (P_StageScore[] list in new P_StageScore[][] { data.nearScore, data.topScore })
		{
			if (list == null)
				continue;
			foreach (P_StageScore score in list)
			{
				if (score.userId == localUser.userID)
					return score.rank;
			}
		}
		return -1;
	}

	/// <summary>
	/// Seconds until the next heart: GAME_DATA.lifeTime as the server gave it, less the time since
	/// lifeTimeRefreshDate. 0 once it has run out.
	/// </summary>
	public static int getNextHeartTime()
	{
		return LeftSeconds(GAME_DATA.lifeTime, GAME_DATA.lifeTimeRefreshDate);
	}

	// Seconds until hearts or tickets can be sent to or asked of this friend again; 0 when ready.
	public static int GetSendHeartTime(string id)
	{
		GameUser user = getGameUser(id);
		return user == null ? 0 : LeftSeconds(user.nextSendHeartTime, user.updatedSendHeartDate);
	}

	public static int GetRequestHeartTime(string id)
	{
		GameUser user = getGameUser(id);
		return user == null ? 0 : LeftSeconds(user.nextRequestHeartTime, user.updatedRequestHeartDate);
	}

	public static int GetRequestTicketTime(string id)
	{
		GameUser user = getGameUser(id);
		return user == null ? 0 : LeftSeconds(user.nextRequestTicketTime, user.updatedRequestTicketDate);
	}

	static int LeftSeconds(int seconds, DateTime since)
	{
		return Math.Max(0, seconds - (int)(DateTime.Now - since).TotalSeconds);
	}

	public static void ResetStartItems()
	{
		useStartItems.Clear();
	}

	public static void SetStartItem(string itemCode)
	{
		useStartItems.Add(itemCode);
	}

	public static bool DoesUseStartItem(string itemCode)
	{
		return useStartItems.Contains(itemCode);
	}

	/// <summary>
	/// Drops what the server and the last user left, before a new login. The login flags stay for
	/// the login to set.
	/// </summary>
	public static void ClearData()
	{
		localUser = new GameUser();
		textDatas.Clear();
		popupList = null;
		appFriends.Clear();
		GAME_DATA.friendDic.Clear();
		noneAppFriends.Clear();
		invitedCount = invitedCount_01 = invitedCount_02 = invitedCount_03 = 0;
		inviteRewardFlag = false;
		inviteRewardGold = 0;
		imageUrls.Clear();
		messagesCount = 0;
		mailList.Clear();
		mailRewards.Clear();
		stagePassDic.Clear();
		stageOnDic.Clear();
		episodeOpenStage = 0;
		GAME_DATA.lifeTime = 0;
		useStartItems.Clear();
	}
}
