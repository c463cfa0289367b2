/*
 * Carries every exchange with the game server: a Send method builds a ToS_* request, Send stamps
 * it with the user id, access token and language and picks the game URL once auth has given one
 * (the auth URL before that), and the LormevexServerConnecter on the same object sends it. Each
 * reply comes back to OnReqComplete, which applies the shared ToC_BASE fields first, then the
 * fields of that reply type, and only then raises onServerReqComplete with the reply's type name.
 * The order matters: CHECK may replace authURL, AUTH clears and then sets gameURL, userId and
 * accessToken, and PLAY_GAME stores the stage and sKey that FINISH_GAME later uses. Replies write
 * into PlayerInfo, GameData, StoreDatas and InGameData; errors pass to onServerReqError.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using lormevex;
using GameMessage;

/// <summary>
/// The game's side of the game server: builds each ToS_* request, sends it through the
/// LormevexServerConnecter on the same object, applies the reply to the client's data and then
/// tells NetworkManager with the reply's ToC_* name.
/// </summary>
public class LormevexServer : MonoBehaviour {

	public enum SERVER
	{
		DEV = 0,
		ALPHA,
		BETA,
		REAL,
	}

	static LormevexServer _instance = null;
	/// <summary>
	/// Logs an error but still returns null when no Awake has run yet, so callers must expect null.
	/// </summary>
	public static LormevexServer instance
	{
		get {
			if (_instance == null)
			{
				Debug.LogError("LormevexServer is null");
			}
			return _instance;
		}
	}

	public delegate void ServerStart(P_Popup popup);
	public delegate void ServerState(string msg);

	/// <summary>
	/// onServerStart receives null when the check reply is missing or its mode is 0, else a popup
	/// carrying the server message, with the update URL as its action data.
	/// </summary>
	public ServerStart onServerStart;
	public LormevexServerConnecter.ServerRequestError onServerReqError;
	/// <summary>
	/// Raised after ApplyBase and ApplyReply, so listeners already see updated data; the name
	/// passed is the reply's class name, such as "ToC_INIT".
	/// </summary>
	public RequestComplete onServerReqComplete;
	public ServerState onServerState;

	public SERVER _targetServer = SERVER.REAL;
	// Set from the sign-in launch message (LineManager); until then from the GAME_SERVER_URL setting.
	public string authURL = string.Empty;

	/// <summary>
	/// Set true by ApplyBase whenever a reply carries ruby, gold or life (changedMoneyData) or
	/// friend points (changedFP); this class never sets them back to false, so readers have to
	/// reset them.
	/// </summary>
	public bool changedMoneyData;
	public bool changedFP;
	/// <summary>
	/// Holds the skip argument of the latest SendAcceptMail; this class only writes it.
	/// </summary>
	public bool _skip_mail_reward;

	private LormevexServerConnecter connecter;
	/// <summary>
	/// Empty until an AUTH reply fills it; while empty, Send goes to authURL.
	/// </summary>
	private string gameURL = string.Empty;
	private string userId = string.Empty;
	private string accessToken = string.Empty;
	/// <summary>
	/// Comes from the PLAY_GAME reply and goes back as sCode in the finish request.
	/// </summary>
	private string sKey = string.Empty;
	/// <summary>
	/// Remembered by SendPlayGame, because ApplyFinishGame updates this stage's result rather than
	/// one named in the reply.
	/// </summary>
	private int playStage;
	/// <summary>
	/// Only the latest invite is remembered; the INVITE_FRIEND reply marks whichever friend was
	/// stored last.
	/// </summary>
	private string invitingFriendId = string.Empty;

	void Awake()
	{
		_instance = this;
		if (string.IsNullOrEmpty(authURL))
		{
			// Used only when the inspector left authURL empty; an unset variable gives an empty
			// string through the ?? fallback.
			authURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? string.Empty;
		}
	}

	LormevexServerConnecter Connecter()
	{
		// Needs a LormevexServerConnecter on the same object, or the next line throws
		// NullReferenceException; removing before adding keeps OnReqError subscribed exactly once.
		if (connecter == null)
		{
			connecter = GetComponent<LormevexServerConnecter>();
			connecter.onServerReqError -= OnReqError;
			connecter.onServerReqError += OnReqError;
		}
		return connecter;
	}

	public string GetServerFullURL()
	{
		return authURL;
	}

	public void serverStart(string url)
	{
		// Goes to the given URL rather than authURL and bypasses Send, so CHECK carries no user
		// fields and its reply goes to OnCheck instead of OnReqComplete.
		Connecter().request("CHECK", url, new ToS_CHECK(), OnCheck);
	}

	void OnCheck(string cmd, object data)
	{
		ToC_CHECK check = data as ToC_CHECK;
		P_Popup popup = null;
		if (check != null)
		{
			if (!string.IsNullOrEmpty(check.authUrl))
			{
				// A non-empty authUrl from the server replaces the configured one for the later
				// AUTH request.
				authURL = check.authUrl;
			}
			if (check.mode != 0)
			{
				popup = new P_Popup();
				popup.text = check.message;
				popup.actionData = check.updateUrl;
			}
		}
		if (onServerStart != null)
		{
			onServerStart(popup);
		}
	}

	public string ConvertAosName(string name)
	{
		return name;
	}

	public void UpdateNoneAppFriendList()
	{
		// The list is rebuilt from LINE's non-app friends, so the invited flags are copied from a
		// snapshot of the old entries; a friend not seen before starts uninvited.
		Dictionary<string, GameUser> old = new Dictionary<string, GameUser>(GameData.noneAppFriends);
		GameData.noneAppFriends.Clear();
		foreach (LineUserData lu in LineManager.instance.nonAppFriends.Values)
		{
			GameUser gu = new GameUser();
			gu.userID = lu.mid;
			gu.nickname = ConvertAosName(lu.nickName);
			gu.image_url = lu.photo;
			gu.invited = old.ContainsKey(lu.mid) && old[lu.mid].invited;
			GameData.noneAppFriends[lu.mid] = gu;
		}
	}

	#region ------ requests ------
	void Send(string cmd, object data)
	{
		// Only ToS_BASE requests are stamped; any other object is sent as it is.
		ToS_BASE b = data as ToS_BASE;
		if (b != null)
		{
			b.userId = userId;
			b.accessToken = accessToken;
			b.lang = GetLang();
		}
		string url = string.IsNullOrEmpty(gameURL) ? authURL : gameURL;
		Connecter().request(cmd, url, data, OnReqComplete);
	}

	string GetLang()
	{
		string lang = LanguageManager.currentLanguage;
		if (lang == "Japanese") return "ja";
		if (lang == "Korean") return "ko";
		if (lang == "ChineseSimplified") return "zh-hans";
		if (lang == "Chinese" || lang == "ChineseTraditional") return "zh-hant";
		return "en";
	}

	public void SendAuth(string id)
	{
		if (onServerState != null) onServerState(ServerStateMsg.GAME_SEVER_AUTH);
		// Clearing gameURL sends this and any later request to authURL until the AUTH reply brings
		// a new game URL.
		gameURL = string.Empty;
		ToS_AUTH req = new ToS_AUTH();
		req.userId = id;
		req.osType = Application.platform.ToString();
		req.lang = GetLang();
		LineManager line = LineManager.instance;
		if (line != null)
		{
			req.lineAccessToken = line.accessToken;
			req.verifyToken = line.verifyToken;
			// Without a LineManager, no LINE tokens or friend ids are sent; the request goes out
			// with only the id, OS and language.
			req.friendIds = new List<string>(line.appFriends.Keys).ToArray();
		}
		Connecter().request("AUTH", authURL, req, OnReqComplete);
	}

	public void SendInit()
	{
		if (onServerState != null) onServerState(ServerStateMsg.GAME_SEVER_INIT);
		ToS_INIT req = new ToS_INIT();
		req.friendLoadFlag = 1;
		Send("INIT", req);
	}

	public void SendLifeTick()
	{
		// Nothing in this class clears this lock; the handlers of the LIFE_TICK reply must.
		PlayerInfo.instance.isHeartCheckLock = true;
		Send("LIFE_TICK", new ToS_LIFE_TICK());
	}

	public void SendPlayGame(int stageNumber, List<string> charIds, List<string> items)
	{
		// Both lists must be non-null, since ToArray is called on them.
		playStage = stageNumber;
		ToS_PLAY_GAME req = new ToS_PLAY_GAME();
		req.mode = "NORMAL";
		req.stageNumber = stageNumber;
		req.equipCharacter = charIds.ToArray();
		req.items = items.ToArray();
		Send("PLAY_GAME", req);
	}

	// Finishes the open play: score -1 gives up, 0 is a loss; the stars come from the client's own
	// result like the offline path.
	public void qhsorl_rufrhk(int score, int goldBlockCount, int feverCount, string etc)
	{
		ToS_FINISH_GAME req = new ToS_FINISH_GAME();
		req.playScore = score;
		req.sCode = sKey;
		req.playData = etc;
		req.playReward = new Dictionary<string, int>();
		req.playReward.Add("GOLD", goldBlockCount);
		req.playReward.Add("FEVER", feverCount);
		req.options = new Dictionary<string, string>();
		// Star stays 0 for a give-up (-1) or loss (0), and when GameMgr or its result is missing;
		// a score of 1200 with a three-star result sends STAR "3".
		int star = 0;
		if (score > 0 && GameMgr.instance != null && GameMgr.instance.resultData != null)
		{
			star = GameMgr.instance.resultData.GetResultStar();
		}
		req.options.Add("STAR", star.ToString());
		Send("FINISH_GAME", req);
	}

	public void SendMailList()
	{
		Send("MAIL_LIST", new ToS_MAIL_LIST());
	}

	public void SendAcceptMail(string mailCode, bool skip)
	{
		_skip_mail_reward = skip;
		ToS_ACCEPT_MAIL req = new ToS_ACCEPT_MAIL();
		req.mailCode = mailCode;
		Send("ACCEPT_MAIL", req);
	}

	public void SendSendMail(string friendId, int mailType)
	{
		SendSendMail(friendId, mailType, null);
	}

	public void SendSendMail(string friendId, int mailType, Dictionary<string, string> options)
	{
		ToS_SEND_MAIL req = new ToS_SEND_MAIL();
		req.friendId = friendId;
		req.mailType = mailType;
		// options may be null; it is sent as given.
		req.options = options;
		Send("SEND_MAIL", req);
	}

	public void SendUseGameItem(string itemCode, int amount)
	{
		ToS_USE_GAME_ITEM req = new ToS_USE_GAME_ITEM();
		req.itemCode = itemCode;
		req.amount = amount;
		Send("USE_GAME_ITEM", req);
	}

	public void SendGetStageScoreList(int stageNumber)
	{
		ToS_STAGE_SCORE_LIST req = new ToS_STAGE_SCORE_LIST();
		req.stageNumber = stageNumber;
		Send("STAGE_SCORE_LIST", req);
	}

	public void SendEquipCharacter(List<string> charIds)
	{
		ToS_EQUIP_CHARACTER req = new ToS_EQUIP_CHARACTER();
		req.equipCharacter = charIds.ToArray();
		Send("EQUIP_CHARACTER", req);
	}

	public void SendInvitedList()
	{
		Send("INVITED_LIST", new ToS_INVITED_LIST());
	}

	public void SendInviteFriend(string friendId)
	{
		invitingFriendId = friendId;
		ToS_INVITE_FRIEND req = new ToS_INVITE_FRIEND();
		req.friendId = friendId;
		Send("INVITE_FRIEND", req);
	}

	public void SendUnregister()
	{
		ToS_REMOVE_USER req = new ToS_REMOVE_USER();
		req.removeStatus = 1;
		Send("REMOVE_USER", req);
	}

	public void SendVerifyUser()
	{
		Send("VERIFY_USER", new ToS_VERIFY_USER());
	}

	public void SendEvent(string eventId, string eventVal, Dictionary<string, string> options)
	{
		ToS_EVENT req = new ToS_EVENT();
		req.eventId = eventId;
		req.eventVal = eventVal;
		req.options = options;
		Send("EVENT", req);
	}

	public void SendCoupon(string couponCode)
	{
		ToS_COUPON req = new ToS_COUPON();
		req.couponCode = couponCode;
		Send("COUPON", req);
	}

	public void SendGoodsInfo()
	{
		Send("GOODS_INFO", new ToS_GOODS_INFO());
	}

	public void SendRefreshRuby()
	{
		Send("REFRESH_RUBY", new ToS_REFRESH_RUBY());
	}

	public void SendSocialFlag(int flag)
	{
		ToS_SOCIAL_FLAG req = new ToS_SOCIAL_FLAG();
		req.socialFlag = flag;
		Send("SOCIAL_FLAG", req);
	}

	public void SendTimeLine(int feedNo, Dictionary<string, string> options)
	{
		ToS_WRITE_TIMELINE req = new ToS_WRITE_TIMELINE();
		req.feedNo = feedNo;
		req.options = options;
		Send("WRITE_TIMELINE", req);
	}

	public void SendBuyItem(string itemCode, string priceType, int price, int amount)
	{
		SendBuyItem(itemCode, priceType, price, amount, null);
	}

	public void SendBuyItem(string itemCode, string priceType, int price, int amount, Dictionary<string, string> options)
	{
		ToS_BUY_ITEM req = new ToS_BUY_ITEM();
		req.itemCode = itemCode;
		req.priceType = priceType;
		req.price = price;
		req.amount = amount;
		req.options = options;
		Send("BUY_ITEM", req);
	}

	// Ruby is bought with real money through the store; the game server only reports the balance
	// afterwards (LineManager.onInAppBillingResult hides the spinner and sends REFRESH_RUBY).
	public void SendBuyRuby(string itemCode, string priceType, int price, int amount)
	{
		UIMgr.instance.ShowLoadingProgress();
		// Looks for the store entry by code and amount first, then by code alone; with neither
		// found the item code itself is used as the product id.
		StoreItemData data = StoreDatas.instance.GetStoreItem(itemCode, amount);
		if (data == null)
		{
			data = StoreDatas.instance.GetStoreItem(itemCode);
		}
		string productId = (data != null) ? data.p_code : itemCode;
		// The second argument joins the user id and the current UTC ticks, so each purchase call
		// gets a distinct value; priceType and price are not sent.
		LineManager.instance.DoInAppPurchase(productId, userId + "_" + DateTime.UtcNow.Ticks.ToString());
	}
	#endregion

	#region ------ replies ------
	void OnReqError(string cmd, int action, string message)
	{
		if (onServerReqError != null)
		{
			onServerReqError(cmd, action, message);
		}
	}

	void OnReqComplete(string cmd, object data)
	{
		// A null reply is dropped without applying anything or telling listeners.
		if (data == null)
		{
			return;
		}
		ToC_BASE b = data as ToC_BASE;
		if (b != null)
		{
			// Shared fields go first, so ApplyReply and the listeners see the new currencies,
			// texts and prices.
			ApplyBase(b);
		}
		ApplyReply(data);
		if (onServerReqComplete != null)
		{
			onServerReqComplete(data.GetType().Name, data);
		}
	}

	void ApplyBase(ToC_BASE b)
	{
		// Each block runs only when its field is present; a field the reply leaves out keeps the
		// client's value.
		PlayerInfo pi = PlayerInfo.instance;
		if (b.C_Ruby != null)
		{
			pi.ruby = b.C_Ruby.ruby;
			pi.changed_Ruby = b.C_Ruby.changed;
			changedMoneyData = true;
		}
		if (b.C_Gold != null)
		{
			pi.gold = b.C_Gold.gold;
			pi.changed_Gold = b.C_Gold.changed;
			changedMoneyData = true;
		}
		if (b.C_Life != null)
		{
			pi.heart = b.C_Life.life;
			pi.changed_Heart = b.C_Life.changed;
			GAME_DATA.lifeTime = b.C_Life.nextLifeTime;
			// The seconds left and the time they were received are stored together, so
			// GameData.getNextHeartTime counts down from here: nextLifeTime 300 gives 180 after
			// 120 seconds.
			GAME_DATA.lifeTimeRefreshDate = DateTime.Now;
			changedMoneyData = true;
		}
		if (b.C_FP != null)
		{
			pi.friendPoint = b.C_FP.fp;
			pi.changed_FriendPoint = b.C_FP.changed;
			changedFP = true;
		}
		if (b.C_TextDatas != null)
		{
			// Merged key by key; texts the reply does not mention stay.
			foreach (KeyValuePair<string, string> pair in b.C_TextDatas)
			{
				GameData.textDatas[pair.Key] = pair.Value;
			}
		}
		if (b.C_Popups != null)
		{
			GameData.popupList = b.C_Popups;
		}
		if (b.C_PriceData != null)
		{
			ApplyPriceData(b.C_PriceData);
		}
		if (!string.IsNullOrEmpty(b.C_MailCount))
		{
			// int.Parse throws FormatException if the count is not a number.
			GameData.messagesCount = int.Parse(b.C_MailCount);
		}
		if (b.C_ItemDatas != null)
		{
			Dictionary<string, StoreItemData> myItems = StoreDatas.instance.myItemDic;
			foreach (KeyValuePair<string, int> pair in b.C_ItemDatas)
			{
				// An item code not known yet gets a new entry with only its code before its
				// quantity is set.
				if (!myItems.ContainsKey(pair.Key))
				{
					StoreItemData item = new StoreItemData();
					item.itemCode = pair.Key;
					myItems.Add(pair.Key, item);
				}
				myItems[pair.Key].quentity = pair.Value;
			}
		}
		if (b.C_Characters != null)
		{
			ApplyCharacters(b.C_Characters);
		}
		// Badge counts per character type; the gacha header and the badge collection read them.
		if (b.C_Badge != null)
		{
			foreach (KeyValuePair<string, int> pair in b.C_Badge)
			{
				// Each key must parse as a character type id, or int.Parse throws.
				pi.myBadgeData.SetBadgeCount(int.Parse(pair.Key), pair.Value);
			}
		}
		if (b.C_Episode != null)
		{
			// Episodes on the map keep their EpisodeData objects, so known ones are updated in place.
			foreach (P_Episode e in b.C_Episode)
			{
				EpisodeData ep;
				if (!pi.episodeDatas.TryGetValue(e.episodeIndex, out ep))
				{
					ep = new EpisodeData();
					pi.episodeDatas[e.episodeIndex] = ep;
				}
				ep.episodeNumber = e.episodeIndex;
				ep.unlockType = e.unlockType;
				ep.unlockAnimation = e.unlockAnimation == 1;
				ep.friends.Clear();
				if (e.friends != null) ep.friends.AddRange(e.friends);
			}
		}
	}

	void ApplyReply(object data)
	{
		// One branch per reply type; a reply type not listed passes through with only its shared
		// fields applied.
		if (data is ToC_AUTH)
		{
			ToC_AUTH auth = (ToC_AUTH)data;
			userId = auth.userId;
			accessToken = auth.accessToken;
			// From here on Send goes to this game URL with the new user id and token.
			gameURL = auth.gameUrl;
		}
		else if (data is ToC_INIT)
		{
			ToC_INIT init = (ToC_INIT)data;
			PlayerInfo pi = PlayerInfo.instance;
			pi._stageResults.Clear();
			if (init.stageInfo != null)
			{
				// Entry i becomes stage i + 1, so three entries give stages 1 to 3;
				// FillStageResults then pads up to the current stage and totals the stars.
				for (int i = 0; i < init.stageInfo.Length; i++)
				{
					StageResult result = new StageResult();
					result.stageNumber = i + 1;
					result.bestScore = init.stageInfo[i].score;
					result.bestStarLevel = init.stageInfo[i].star;
					pi.AddStageResult(result);
				}
			}
			pi.currStage = init.stageNumber;
			FillStageResults();
			GameData.maxFP = init.maxFP;
			GameData.localUser.socialFlag = init.socialFlag;
			// INIT replaces the friend list, while FINISH_GAME only updates friends in place.
			GameData.appFriends.Clear();
			UpdateFriends(init.friendDatas);
			GameData.stageOnDic.Clear();
			UpdateStageFriends(init.stageFriendDatas);
			if (init.options != null)
			{
				foreach (KeyValuePair<string, string> pair in init.options)
				{
					GameData.imageUrls[pair.Key] = pair.Value;
				}
			}
			// The coupon flag is set only when option COUPON_USER is exactly "1".
			GameData.couponUserFlag = init.options != null && init.options.ContainsKey("COUPON_USER") && init.options["COUPON_USER"] == "1";
		}
		else if (data is ToC_PLAY_GAME)
		{
			// continueItems: the items of the first continue, then of the later ones ("S_Ring,S_Cross|S_RingCross").
			ToC_PLAY_GAME play = (ToC_PLAY_GAME)data;
			sKey = play.sKey;
			// "S_Ring,S_Cross|S_RingCross" gives with-items [S_Ring, S_Cross] and next
			// [S_RingCross]; null or "" gives null for both, and "|S_Ring" gives null then
			// [S_Ring].
			string[] groups = (play.continueItems ?? string.Empty).Split('|');
			InGameData.continueInfo.withItemCodes = groups[0].Length > 0 ? groups[0].Split(',') : null;
			InGameData.continueInfo.nextItemCodes = groups.Length > 1 && groups[1].Length > 0 ? groups[1].Split(',') : null;
		}
		else if (data is ToC_FINISH_GAME)
		{
			ApplyFinishGame((ToC_FINISH_GAME)data);
		}
		else if (data is ToC_BUY_ITEM)
		{
			GameData.episodeOpenStage = ((ToC_BUY_ITEM)data).openStage;
			// OpenStage ignores stages at or below the current one, so a reply with no unlock
			// leaves progress as is.
			OpenStage(GameData.episodeOpenStage);
		}
		else if (data is ToC_MAIL_LIST)
		{
			UpdateMailList(((ToC_MAIL_LIST)data).mailList, false);
		}
		else if (data is ToC_ACCEPT_MAIL)
		{
			ToC_ACCEPT_MAIL accept = (ToC_ACCEPT_MAIL)data;
			GameData.mailRewards.Clear();
			if (accept.reward != null)
			{
				foreach (string r in accept.reward)
				{
					// "GOLD:100" gives code GOLD and amount 100; "LIFE" with no colon gives amount
					// 1; a non-number amount throws.
					string[] parts = r.Split(':');
					MailRewadData reward = new MailRewadData();
					reward.rewadItemCode = parts[0];
					reward.amount = parts.Length > 1 ? int.Parse(parts[1]) : 1;
					GameData.mailRewards.Add(reward);
				}
			}
			// When the reply names a single accepted mail, taken mails stay in the list with
			// amount 0 instead of being removed.
			UpdateMailList(accept.mailList, !string.IsNullOrEmpty(accept.mailCode));
			GameData.episodeOpenStage = accept.openStage;
			OpenStage(GameData.episodeOpenStage);
		}
		else if (data is ToC_SEND_MAIL)
		{
			ToC_SEND_MAIL sent = (ToC_SEND_MAIL)data;
			// An unknown friend gives null, and SetMailResetTime then does nothing.
			SetMailResetTime(GameData.getGameUser(sent.friendId), sent.resetTime);
		}
		else if (data is ToC_STAGE_SCORE_LIST)
		{
			ToC_STAGE_SCORE_LIST list = (ToC_STAGE_SCORE_LIST)data;
			StagePassData pass = new StagePassData();
			pass.stageNumber = list.stageNumber;
			// Missing lists become empty arrays, so readers can loop over them.
			pass.topScore = list.topScore ?? new P_StageScore[0];
			pass.nearScore = list.nearScore ?? new P_StageScore[0];
			GameData.stagePassDic[list.stageNumber] = pass;
		}
		else if (data is ToC_INVITED_LIST)
		{
			ToC_INVITED_LIST invited = (ToC_INVITED_LIST)data;
			if (invited.friendIds != null)
			{
				foreach (string id in invited.friendIds)
				{
					if (GameData.noneAppFriends.ContainsKey(id)) GameData.noneAppFriends[id].invited = true;
				}
			}
			GameData.invitedCount = invited.inviteCount;
			// Progress is taken only with at least three entries; otherwise the old counts stay.
			if (invited.inviteRewardProgress != null && invited.inviteRewardProgress.Length >= 3)
			{
				GameData.invitedCount_01 = invited.inviteRewardProgress[0];
				GameData.invitedCount_02 = invited.inviteRewardProgress[1];
				GameData.invitedCount_03 = invited.inviteRewardProgress[2];
			}
			GameData.inviteRewardFlag = invited.inviteRewardFlag == 1;
			if (invited.inviteReward != null && invited.inviteReward.Length > 0)
			{
				string[] parts = invited.inviteReward[0].Split(':');
				// Only the first reward entry is read, and its last colon part is the gold:
				// "GOLD:500" gives 500.
				GameData.inviteRewardGold = int.Parse(parts[parts.Length - 1]);
			}
		}
		else if (data is ToC_INVITE_FRIEND)
		{
			GameData.invitedCount = ((ToC_INVITE_FRIEND)data).inviteCount;
			if (GameData.noneAppFriends.ContainsKey(invitingFriendId)) GameData.noneAppFriends[invitingFriendId].invited = true;
		}
		else if (data is ToC_SOCIAL_FLAG)
		{
			GameData.localUser.socialFlag = ((ToC_SOCIAL_FLAG)data).socialFlag;
		}
	}

	void ApplyFinishGame(ToC_FINISH_GAME fin)
	{
		PlayerInfo pi = PlayerInfo.instance;
		int stage = playStage;
		StageResult result = pi.GetStageResult(stage);
		// Taken before bestScore is overwritten; a stage with best score 0 and a play scoring 800
		// makes isFirstTimeClear true.
		bool clearedBefore = result != null && result.bestScore > 0;
		if (result != null)
		{
			result.playCount++;
			if (fin.playScore <= 0) result.failCount++;
			result.lastScore = fin.playScore;
			result.lastStarLevel = fin.playStar;
			result.bestScore = fin.bestScore;
			result.bestStarLevel = fin.bestStar;
		}
		PlayResultData.isFirstTimeClear = fin.playScore > 0 && !clearedBefore;
		// The reply's stage number becomes the current stage, and the padded results then get the
		// reply's stage star, raised only, never lowered.
		pi.currStage = fin.stageNumber;
		FillStageResults();
		StageResult frontier = pi.GetStageResult(fin.stageNumber);
		if (frontier != null && frontier.bestStarLevel < fin.stageStar) frontier.bestStarLevel = fin.stageStar;

		if (fin.playReward != null)
		{
			InGameData.rewardData.CreateRewardData(fin.playReward);
		}
		UpdateFriends(fin.updatedFriendDatas);
		UpdateStageFriends(fin.updatedStageFriendDatas);
		// Result data is made only when both score lists came; an empty entry for the stage is
		// created first when none exists.
		if (fin.topScore != null && fin.nearScore != null)
		{
			if (!GameData.stagePassDic.ContainsKey(stage))
			{
				StagePassData pass = new StagePassData();
				pass.stageNumber = stage;
				pass.topScore = new P_StageScore[0];
				pass.nearScore = new P_StageScore[0];
				GameData.stagePassDic[stage] = pass;
			}
			PlayResultData.CreateResultData(fin, stage);
		}
	}

	// An episode just unlocked opens the stage after its gate (Episode.OpenEpisode expects it as the current stage).
	void OpenStage(int openStage)
	{
		// Never lowers progress: current stage 20 and openStage 21 gives 21, while openStage 0
		// returns at once.
		if (openStage <= PlayerInfo.instance.currStage) return;
		PlayerInfo.instance.currStage = openStage;
		FillStageResults();
	}

	// Keeps the stage results contiguous from 1 to the current stage, as GetStageResult expects.
	void FillStageResults()
	{
		PlayerInfo pi = PlayerInfo.instance;
		int stars = 0;
		for (int n = 1; n <= pi.currStage; n++)
		{
			if (!pi._stageResults.ContainsKey(n))
			{
				StageResult result = new StageResult();
				result.stageNumber = n;
				pi.AddStageResult(result);
			}
			stars += pi._stageResults[n].bestStarLevel;
		}
		pi.totalStarPoint = stars;
	}

	void UpdateFriends(P_Friend[] friends)
	{
		// Friends are only added or updated here, never removed.
		if (friends == null) return;
		foreach (P_Friend f in friends)
		{
			GameUser gu;
			if (!GameData.appFriends.TryGetValue(f.userId, out gu))
			{
				gu = new GameUser();
				gu.userID = f.userId;
				// The nickname stays the user id unless LINE knows this friend as an app friend.
				gu.nickname = f.userId;
				LineManager line = LineManager.instance;
				if (line != null && line.appFriends.ContainsKey(f.userId))
				{
					gu.nickname = ConvertAosName(line.appFriends[f.userId].nickName);
					gu.image_url = line.appFriends[f.userId].photo;
				}
				GameData.appFriends[f.userId] = gu;
			}
			gu.stageNumber = f.stageNumber;
			gu.stageStar = f.stageStar;
			gu.socialFlag = f.socialFlag;
			gu.equipCharacters.Clear();
			if (f.equipCharacter != null) gu.equipCharacters.AddRange(f.equipCharacter);
			SetMailResetTime(gu, f.mailResetTime);
		}
	}

	void UpdateStageFriends(P_StageFriend[] stageFriends)
	{
		if (stageFriends == null) return;
		foreach (P_StageFriend sf in stageFriends)
		{
			StageOnData on = new StageOnData();
			if (sf.friendId != null) on.userIDs.AddRange(sf.friendId);
			GameData.stageOnDic[sf.stageNumber] = on;
		}
	}

	// resetTime keys are the mail types (MailType) of the cooldowns, values the seconds left.
	void SetMailResetTime(GameUser gu, Dictionary<string, int> resetTime)
	{
		if (gu == null || resetTime == null) return;
		DateTime now = DateTime.Now;
		foreach (KeyValuePair<string, int> pair in resetTime)
		{
			// Keys are compared with the mail type's number as a string; other keys are ignored.
			// Storing now lets GameData's timers count down from this reply.
			if (pair.Key == ((int)MailType.HeartReceive).ToString())
			{
				gu.nextSendHeartTime = pair.Value;
				gu.updatedSendHeartDate = now;
			}
			else if (pair.Key == ((int)MailType.HeartRequest).ToString())
			{
				gu.nextRequestHeartTime = pair.Value;
				gu.updatedRequestHeartDate = now;
			}
			else if (pair.Key == ((int)MailType.TicketRequest).ToString())
			{
				gu.nextRequestTicketTime = pair.Value;
				gu.updatedRequestTicketDate = now;
			}
		}
	}

	// Mail items on screen keep their P_Mail objects, so known mails are updated in place. A mail the
	// server has taken gets amount 0, which its item shows as accepted; after a single accept it stays
	// in the list (the rows and pnlGetMessage still read it), and the next mail list drops it.
	void UpdateMailList(Dictionary<string, P_Mail> mailList, bool keepTaken)
	{
		if (mailList == null) return;
		// Missing codes are gathered first, because removing from the dictionary while looping
		// over its keys would throw InvalidOperationException.
		List<string> gone = new List<string>();
		foreach (string code in GameData.mailList.Keys)
		{
			if (!mailList.ContainsKey(code)) gone.Add(code);
		}
		foreach (string code in gone)
		{
			GameData.mailList[code].amount = 0;
			if (!keepTaken) GameData.mailList.Remove(code);
		}
		foreach (KeyValuePair<string, P_Mail> pair in mailList)
		{
			P_Mail mail;
			if (GameData.mailList.TryGetValue(pair.Key, out mail))
			{
				mail.type = pair.Value.type;
				mail.text = pair.Value.text;
				mail.expiredTime = pair.Value.expiredTime;
				mail.reward = pair.Value.reward;
				mail.amount = pair.Value.amount;
				mail.options = pair.Value.options;
			}
			else
			{
				GameData.mailList.Add(pair.Key, pair.Value);
			}
		}
	}

	void ApplyCharacters(P_Character[] chars)
	{
		PlayerInfo pi = PlayerInfo.instance;
		int count = NPC.CHARA_TYPE_CNT * NPC.COSTUME_CNT;
		// Rebuilt only when the size is wrong; entry i has type START + i / COSTUME_CNT and
		// costume START + i % COSTUME_CNT, so with five costumes i = 7 is type START+1, costume
		// START+2.
		if (pi._charaDataList.Count != count)
		{
			pi._charaDataList.Clear();
			for (int i = 0; i < count; i++)
			{
				CharaData data = new CharaData();
				data.charaTypeId = NPC.CHARA_TYPE_ID_START + i / NPC.COSTUME_CNT;
				data.costumeId = NPC.COSTUME_ID_START + i % NPC.COSTUME_CNT;
				pi._charaDataList.Add(data);
			}
		}
		// Every character is reset first, so characters the reply leaves out end up unowned and
		// unequipped.
		foreach (CharaData data in pi._charaDataList)
		{
			data.isBelongTo = NPC.UNBELONG;
			data.isEquipped = NPC.UNEQUITTED;
			data.slotIndex = -1;
		}
		foreach (P_Character c in chars)
		{
			// "CHARA2_3" splits at the last underscore into type 2 and costume 3; an unknown type
			// name gives -1. Ownership is set for all characters before any is equipped.
			int split = c.cType.LastIndexOf('_');
			pi.SetBuyCharacter(CharacterDefine.GetCharacterTypeId(c.cType.Substring(0, split)), int.Parse(c.cType.Substring(split + 1)));
		}
		foreach (P_Character c in chars)
		{
			// Slots outside 0 to slotCount - 1 are skipped.
			if (c.slot < 0 || c.slot >= pi.slotCount) continue;
			int split = c.cType.LastIndexOf('_');
			pi.SetCharaEquipped(c.slot, CharacterDefine.GetCharacterTypeId(c.cType.Substring(0, split)), int.Parse(c.cType.Substring(split + 1)));
		}
	}

	void ApplyPriceData(P_PriceData price)
	{
		StoreDatas store = StoreDatas.instance;
		// All price lists are rebuilt from this reply, but myItemDic is not cleared, so owned
		// quantities survive.
		store.ClearStoreItem();
		store.inGameItems.Clear();
		store.startItems.Clear();
		store.continueItems.Clear();
		store.goldItems.Clear();
		store.heartItems.Clear();
		store.rubyItems.Clear();
		store.randomBoxItems.Clear();
		store.episodeUnlockItems.Clear();
		store.randomBoxDisplayDatas.Clear();
		store.randomBoxDatas.Clear();
		store.itemDisplayList.Clear();

		if (price.ruby != null)
		{
			foreach (P_Ruby p in price.ruby)
			{
				StoreItemData item = new StoreItemData();
				item.Copy(p);
				item.type = "RubyItem";
				store.rubyItems.Add(item);
				store.AddStoreItem(item.itemCode, item);
			}
		}
		AddPrices(price.gold, "GoldItem", store.goldItems);
		AddPrices(price.life, "HeartItem", store.heartItems);
		AddPrices(price.continueData, "ContinueItem", store.continueItems);
		AddPrices(price.episodeUnlockItem, "EpisodeUnlockItem", store.episodeUnlockItems);
		if (price.item != null)
		{
			foreach (P_BasePrice p in price.item)
			{
				// Codes starting with "I_" are in-game items, the rest start items; a repeated
				// code is still registered in the store but added to its list once. Newly seen
				// items are owned with quantity 0.
				bool inGame = p.itemCode.StartsWith("I_");
				StoreItemData item = AddPrice(p, inGame ? "inGameItem" : "StartItem", null);
				List<StoreItemData> list = inGame ? store.inGameItems : store.startItems;
				if (list.Find(x => x.itemCode == p.itemCode) == null) list.Add(item);
				if (!store.myItemDic.ContainsKey(p.itemCode))
				{
					StoreItemData mine = new StoreItemData();
					mine.Copy(item);
					mine.quentity = 0;
					store.myItemDic.Add(p.itemCode, mine);
				}
			}
		}
		// I_AddBomb always has an owned entry, even when the prices leave it out.
		if (!store.myItemDic.ContainsKey(ItemCode.I_AddBomb))
		{
			StoreItemData bomb = new StoreItemData();
			bomb.itemCode = ItemCode.I_AddBomb;
			store.myItemDic.Add(bomb.itemCode, bomb);
		}
		if (price.randomBox != null)
		{
			foreach (P_RandomBox p in price.randomBox)
			{
				AddPrice(p, "RandomBoxItem", store.randomBoxItems);
				List<RandomBoxData> list = new List<RandomBoxData>();
				if (p.items != null)
				{
					foreach (P_RandomBoxItem boxItem in p.items)
					{
						RandomBoxData data = new RandomBoxData();
						data.name = boxItem.itemName;
						// Enum.Parse throws ArgumentException for an item type name the enum
						// lacks.
						data.itemType = (RandomBoxData.ItemType)Enum.Parse(typeof(RandomBoxData.ItemType), boxItem.itemType);
						if (data.itemType == RandomBoxData.ItemType.Char)
						{
							int split = boxItem.itemName.LastIndexOf('_');
							data.charId = CharacterDefine.GetCharacterTypeId(boxItem.itemName.Substring(0, split));
							data.costumeId = int.Parse(boxItem.itemName.Substring(split + 1));
						}
						else if (data.itemType == RandomBoxData.ItemType.Item || data.itemType == RandomBoxData.ItemType.Heart)
						{
							data.itemCode = boxItem.itemName;
						}
						list.Add(data);
					}
				}
				// The same list object is stored in both dictionaries, so a change through one
				// shows in the other.
				store.randomBoxDisplayDatas[p.itemCode] = list;
				store.randomBoxDatas[p.itemCode] = list;
			}
		}
		if (price.itemDisplayList != null)
		{
			store.itemDisplayList.AddRange(price.itemDisplayList);
		}
		if (price.badgeStore != null)
		{
			GameData.badgeLevel = price.badgeStore.badgeLevel;
			// The badge price is registered in the store by its code but added to no list.
			AddPrice(price.badgeStore, "BadgeItem", null);
		}
	}

	void AddPrices(P_BasePrice[] prices, string type, List<StoreItemData> list)
	{
		if (prices == null) return;
		foreach (P_BasePrice p in prices)
		{
			AddPrice(p, type, list);
		}
	}

	StoreItemData AddPrice(P_BasePrice p, string type, List<StoreItemData> list)
	{
		// Each price becomes a new store item registered under its code, added to the given list
		// only when one is passed.
		StoreItemData item = new StoreItemData();
		item.Copy(p);
		item.type = type;
		if (list != null) list.Add(item);
		StoreDatas.instance.AddStoreItem(item.itemCode, item);
		return item;
	}
	#endregion
}
