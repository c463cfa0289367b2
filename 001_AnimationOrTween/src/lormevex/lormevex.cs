/*
 * Holds the client's game state in static fields shared across scenes, with helpers that parse
 * server strings into these fields and answer questions about them. Stage progress is a string
 * with one digit per stage, read by getTotalStar and getStageRating. Server countdowns are turned
 * into absolute times on Time.realtimeSinceStartup so they can be checked later without keeping a
 * start time. ParsePriceList rebuilds the integer price table and the costume lookups.
 * UpdateMlsTimeDic fills a per-friend timer table that GetRemainMLS reads, and the sorted friend
 * lists stay cached until kakaoDataInit clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace lormevex
{
	/// <summary>
	/// Every member is static, so there is one copy per process shared by every caller and no
	/// instance is ever created.
	/// </summary>
	public class GAME_DATA
	{
		public static Dictionary<string, P_Message> messages = new Dictionary<string, P_Message>();
		public static string[] noticeMsg = new string[] { };
		public static P_Popup[] popupList = new P_Popup[] {  };
		public static Dictionary<string, string> setupDatas = new Dictionary<string, string>();
		public static bool enableShoeTick = true;
		public static Dictionary<string, string> inviteRecommandDatas = new Dictionary<string, string>();
		public static Dictionary<string, Dictionary<string, string>> eventDatas = new Dictionary<string, Dictionary<string, string>>();
		public static Dictionary<string, string> statDatas = new Dictionary<string, string>();
		public static Dictionary<string, string> lastOptions = new Dictionary<string, string>();
		public static string eventButton = "";
		public static bool isUpdated_C_PlayerAssets = false;
		public static bool isAgreed = false;
		public static string eventId = "";
		public static int eventMode = 0;
		public static string couponURL = "";
		public static string eventMsg = "";
		public static string playcheck = "";
		public static string[] todayTips = new string[] {};
		public static int premiumHeartN = 0;
		public static int kakaoMsgN = 0;
		public static bool[] newIcons = null;
		/// <summary>
		/// Returns eventMode only when it is non-zero and EVENTCODE.checkEventStr accepts eventId;
		/// either failing yields 0, so a set mode with a rejected id acts as no event.
		/// </summary>
		public static int getEventMode()
		{
			if (eventMode == 0) 			
				return 0;
			if (!EVENTCODE.checkEventStr(eventId)) 			
				return 0;
			return eventMode;
		}

		public static string resetRecordMsg = "";
		public static string invitePopupText = "";
		public static string inviteFriendText = "";
		public static string inviteNoticeText = "";
		public static int inviteRewardType = 0;
		public static int shoe = 0;
		public static int lifeTime = 0;
		public static DateTime lifeTimeRefreshDate = DateTime.Now;
		public static int startExp = 0;
		public static int exp = 0;
		public static int endExp = 0;
		public static int ruby = 0;
		public static int gold = 0;
		public static int headStage = 0;
		public static int focusedStage = 0;
		public static int levelBonus = 0;
		public static int rewardBoxCount = 0;
		public static List<string> rewardedItems = new List<string>();
		public static List<int> rewardedCounts = new List<int>();
		public static int friendPoint = 0;
		public static int friendLeftTodayPoint = 0;
		public static string lastStageType = "normal";
		public static List<string> sendedGiftIdList = new List<string>();
		public static string outBillingURL = "";
		public static string valvotoGUID = "";
		public static string[] shopOrders_char = new string[] { };
		public static Dictionary<string, string> cs1stRuby = new Dictionary<string, string>();
		public static string recommendationPopupText = null;
		public static string recommendationPopupURL = "";
		public static string policyURL = null;
		public static Dictionary<string, string> headStageInfo;
		public static bool isNewday = false;
		public static int lastStage = 1;
		/// <summary>
		/// Absolute time on the Time.realtimeSinceStartup clock, in whole seconds, written by
		/// UpdateNextShoeTime; it is not a countdown.
		/// </summary>
		public static int nextShoeIncreaseTime = 0;
		public static Dictionary<string, string> bonusStageDatas;
		public static Dictionary<string, string> extraStageData = new Dictionary<string, string>();
		public static Dictionary<string, P_FriendData> friendDatas = new Dictionary<string, P_FriendData>();
		public static Dictionary<string, Dictionary<string, string>> priceList = new Dictionary<string, Dictionary<string, string>>();
		/// <summary>
		/// Rebuilt by ParsePriceList: item name to a one-entry map of the first PRICE field to the
		/// parsed second field.
		/// </summary>
		public static Dictionary<string, Dictionary<string, int>> priceIntDic = new Dictionary<string, Dictionary<string, int>>();
		public static Dictionary<string, string> stageInfo;
		/// <summary>
		/// One digit per stage, where character i belongs to stage i+1; every character must be a
		/// digit, since the readers use int.Parse on each one.
		/// </summary>
		public static string stageRatings = "3333333331";
		public static int MAX_STAGE = 60;
		public static Dictionary<string, string> C_PlayerAssets = new Dictionary<string, string>();
		/// <summary>
		/// costumeOwner, costumeDefault and costumeList are cleared and refilled together whenever
		/// ParsePriceList meets the CSTM category.
		/// </summary>
		public static Dictionary<string, string> costumeOwner = new Dictionary<string, string>();
		public static Dictionary<string, string> costumeDefault = new Dictionary<string, string>();
		public static Dictionary<string, List<string>> costumeList = new Dictionary<string, List<string>>();
		public static Dictionary<string, string> bottomBanner = new Dictionary<string, string>();
		public static Dictionary<string, string> C_CharacterDatas = new Dictionary<string, string>();
		public static Dictionary<string, string> C_CostumeDatas = new Dictionary<string, string>();
		public static Dictionary<string, int> C_BoosterDatas = new Dictionary<string, int>();
		public static Dictionary<string, int> C_ItemDatas = new Dictionary<string, int>();
		public static Dictionary<string, P_Event> C_EventList = new Dictionary<string, P_Event>();
		public static Dictionary<string, string> C_StageChanges = new Dictionary<string, string>();
		public static bool bNoShoesCheckPlayForTest = false;
		public static bool bStartedFromLoadingScene = false;
		public static bool bLoadStageSelectSceneFromStageManager = false;
		public static bool bLoadStageSceneFromStageSelect = false;
		public static int changed_Shoes = 0;
		public static int changed_Exp = 0;
		public static int changed_Ruby = 0;
		public static int changed_Gold = 0;
		public static Dictionary<string, string> stageResult;

		public static string itemData = "";

		public static int msgCount = 0;
		public static string rcmClientVer = "";
		public static string rcmClientMsg = "";
		public static string usingItems = "";
		public static string GAME_NOTICE = "";

		public static int resetLeftTime = 0;
		public static int wrResetLeftTime = 0;
		public static DateTime resetLeftDate = DateTime.Now;

		public static int worldPoint = 0;
		public static string worldGroup = "D";

		public static string[] playOptions = new string[] {
		
		};
		public static string gameNotice = "";

		public static bool isChangedData = false;
		public static Dictionary<string, GameUser> appFriendDic = new Dictionary<string, GameUser>();
		public static Dictionary<string, GameUser> friendDic = new Dictionary<string, GameUser>();

		public static Dictionary<string, string> gameOptions = new Dictionary<string, string>();
		public static Dictionary<string, int> EventDatas = new Dictionary<string, int>();

		/// <summary>
		/// Per user id, a map from four-character ext keys to a time value, built by
		/// UpdateMlsTimeDic and read by GetRemainMLS.
		/// </summary>
		static Dictionary<string, Dictionary<string, int>> userMLStimeDic;
		public static List<MsgData> messageList = new List<MsgData>();
		public static List<string> dtrp = new List<string>();
		public static Dictionary<string, bool> noScoreEventFriendList = new Dictionary<string, bool>();
		public static string luckyPotion = "";
		public static bool blockMsg = false;
		public static string cyronexAppURL = "";
		public static string wrInfoURL = "";
		public static string tryCode = "";
		public static int invitedCount = 0;
		public static Dictionary<string, int> invitedReward = new Dictionary<string, int>();
		/// <summary>
		/// Sorted-list caches: null means stale, and only kakaoDataInit sets them back to null, so
		/// later changes to the friend dictionaries stay unseen until then.
		/// </summary>
		static List<GameUser> sortedAppFriendList;
		static List<GameUser> sortedFriendList;
		public static Dictionary<string, P_Message> systemAlertList = new Dictionary<string, P_Message>();
		public static Dictionary<string, string> textDatas = new Dictionary<string, string>();
		public static Dictionary<string, string> rankPointDatas = new Dictionary<string, string>();

		/// <summary>
		/// Adds every digit of stageRatings, so "312" gives 6 and an empty string gives 0; a null
		/// string or a non-digit character throws instead of being skipped.
		/// </summary>
		public static int getTotalStar()
		{
			int ReUnit = 0;

			for (int counter = 0; counter < stageRatings.Length; ++counter) {
				ReUnit += int.Parse(stageRatings [counter].ToString ());
			}

			return ReUnit;
		}

		/// <summary>
		/// nStage is 1-based. With "3021", stage 2 reads index 1 and returns 0, and stage 5 fails
		/// the length test (4 &gt; 4 is false) and returns 0, as does a null string.
		/// </summary>
		public static int getStageRating(int nStage) 
		{
			if (stageRatings == null)
				return 0;
			if (stageRatings.Length > nStage - 1) {
				return int.Parse (stageRatings [nStage - 1].ToString ());
			}
			return 0;
		}

		/// <summary>
		/// Same lookup against a ratings string passed in by the caller instead of stageRatings.
		/// </summary>
		public static int getStageRating(string _Ratings, int nStage) 
		{
			if (_Ratings == null)
				return 0;
			if (_Ratings.Length > nStage - 1) {
				return int.Parse (_Ratings [nStage - 1].ToString ());
			}
			return 0;
		}

		/// <summary>
		/// Reads the SHOE asset as comma-separated KEY:VALUE pairs and does nothing if that asset
		/// is absent.
		/// </summary>
		public static void UpdateNextShoeTime()
		{
			if (C_PlayerAssets.ContainsKey ("SHOE")) 
			{
				string[] shoes = C_PlayerAssets["SHOE"].Split (',');

				for (int i = 0; i < shoes.Length; i++) 
				{
					string[] temp = shoes [i].Split (':');
					if (temp [0] == "NEXTLIFETIME") 
					{
						// Seconds left plus the current clock. "NEXTLIFETIME:120" at 30.5 seconds
						// since startup gives 120 + 30 = 150. If the pair appears twice, the last
						// one wins.
						nextShoeIncreaseTime = int.Parse(temp [1]) + (int)Time.realtimeSinceStartup;
					}
				}
			}
		}

		/// <summary>
		/// A null list leaves every table as it was. Otherwise the list is stored as given, and the
		/// price and costume tables are rebuilt from it.
		/// </summary>
		public static void ParsePriceList(Dictionary<string, Dictionary<string, string>> srcList_p)
		{
			if (srcList_p != null) 
			{
				priceList = srcList_p;
				// Cleared before refilling, so prices from an earlier call don't linger.
				priceIntDic.Clear ();
				foreach(string s1 in srcList_p.Keys)
				{
					foreach (string name in srcList_p[s1].Keys)
					{
						// Each value is split on '|' and ';' into named fields such as PRICE and
						// CHAR.
						Dictionary<string, string> item = Util.StringToDictionary (srcList_p [s1] [name], new char[]{'|',';'});
						if (Util.ContainsKey (item, "PRICE")) {
							string[] priceinfo = item ["PRICE"].Split (':');
							// PRICE needs at least two ':' parts. "A:30" stores {A: 30} under the
							// item name, and a value with fewer parts adds no price entry.
							if (priceinfo.Length >= 2) {
								Dictionary<string, int> value = new Dictionary<string, int> ();
								value.Add (priceinfo [0], Util.GetInt (priceinfo [1]));
								// The key is the item name alone, not the category, so names must
								// be unique across all categories, since Add throws on a repeat.
								priceIntDic.Add (name, value);
							}
						}
						if (Util.ContainsKey (item, "QTY")) {
						}
					}
					// Runs after the price loop for this same category, so CSTM items get both
					// price entries and costume entries.
					if (s1 == "CSTM") {
						costumeOwner.Clear ();
						costumeDefault.Clear ();
						costumeList.Clear ();
						foreach (string s2 in srcList_p[s1].Keys) {
							// The item key is itself parsed as a dictionary, and its CSTM field
							// becomes the costume id; a key without that field throws
							// KeyNotFoundException.
							Dictionary<string, string> tmp = Util.StringToDictionary (s2);
							string costu = tmp [s1];
							Dictionary<string, string> item = Util.StringToDictionary (srcList_p [s1] [s2], new char[]{'|',';'});
							// Every costume value must carry PRICE and CHAR. A NOT_FOR_SALE price
							// marks the character's default costume, and a second default for the
							// same character throws on Add.
							if(item["PRICE"] == "NOT_FOR_SALE")
							{
								costumeDefault.Add (item["CHAR"], costu);
							}
							// Each costume id may occur once, since it is added as a key.
							costumeOwner.Add (costu, item ["CHAR"]);
							// Lists are created on first use, so every character with a costume
							// ends up with a non-empty list in listing order.
							if (costumeList.ContainsKey (item ["CHAR"]) == false) {
								costumeList.Add (item ["CHAR"], new List<string> ());
							}
							costumeList [item ["CHAR"]].Add (costu);
						}
					}
				}
			}
		}

		/// <summary>
		/// A need equal to the amount held counts as enough; IsEnoughGold and IsEnoughRuby follow
		/// the same rule for their amounts.
		/// </summary>
		public static bool IsEnoughShoe(int needShoeNum_p)
		{
			if (shoe >= needShoeNum_p)
			{
				return true;
			}
			return false;
		}

		public static bool IsEnoughGold(int needGoldNum_p)
		{
			if (gold >= needGoldNum_p)
			{
				return true;
			}
			return false;
		}

		public static bool IsEnoughRuby(int needRubyNum_p)
		{
			if (ruby >= needRubyNum_p)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces the whole table with one entry per friend. Within ext, only keys of exactly
		/// four characters are read, and each value must be "TYPE,SECONDS".
		/// </summary>
		public static void UpdateMlsTimeDic (Dictionary<string, P_FriendData> updatedFriendDatas)
		{
			if (userMLStimeDic == null || userMLStimeDic.Count <= 0)
				userMLStimeDic = new Dictionary<string, Dictionary<string, int>> ();
			userMLStimeDic.Clear ();
			foreach(KeyValuePair<string, P_FriendData> pair in updatedFriendDatas)
			{
				Dictionary<string, int> eachdic = new Dictionary<string, int> ();
				foreach (string key in pair.Value.ext.Keys) {
					if (key.Length != 4) 
						continue;
					string[] tmpArray = pair.Value.ext[key].Split (',');
					// A value without a comma is logged and skipped, so the friend still gets an
					// entry, possibly an empty one.
					if (tmpArray.Length < 2) {
						Debug.LogError ("Invalid MLServerTime of " + pair.Key);
						continue;
					}
					int timelimit = Util.GetInt (tmpArray [1]);
					// HEART seconds left are added to realtimeSinceStartup, as the shoe time is, and
					// a time already up is stored as 0. Other types are stored unchanged.
					if(tmpArray [0] == "HEART")
						timelimit = timelimit > 0 ? ((int)timelimit + (int)Time.realtimeSinceStartup) : 0;
					eachdic.Add (key, (int)timelimit);
				}
				userMLStimeDic.Add (pair.Key, eachdic);
			}
		}

		/// <summary>
		/// Returns 0 when the table was never built, when the user or key is missing, or when the
		/// time is already past. A missing user is also logged as an error.
		/// </summary>
		public static int GetRemainMLS(string userID, string strIndex)
		{
			if (userMLStimeDic == null)
				return 0;
			if (!userMLStimeDic.ContainsKey (userID)) {
				Debug.LogError (" GetMLS error, user not found, id=" + userID);
				return 0;
			}
			Dictionary<string, int> eachDic = new Dictionary<string, int> ();
			eachDic = userMLStimeDic [userID];
			if (eachDic.ContainsKey (strIndex)) {
				// The stored value minus the current clock, cut to an int and floored at 0. A
				// stored 200 at 150.7 seconds gives 49.
				int leftsec = (int)(eachDic [strIndex] - Time.realtimeSinceStartup);
				if (leftsec < 0)
					leftsec = 0;
				return leftsec;
			}
			return 0;
		}

		/// <summary>
		/// Returns 0 for an unknown booster key, so callers can't tell "none owned" from "not
		/// listed".
		/// </summary>
		public static int GetBoosterQty(string key)
		{
			if (C_BoosterDatas != null) {
				if (C_BoosterDatas.ContainsKey (key))
					return C_BoosterDatas [key];
			}
			return 0;
		}

		/// <summary>
		/// True only when NEW_STAGERECORD in stageResult is exactly "Y"; isMoveNextStage reads
		/// MOVE_NEXTSTAGE in the same way.
		/// </summary>
		public static bool isNewStageScore()
		{
			if (Util.ContainsKey (stageResult, "NEW_STAGERECORD")) {
				string newStageScoreBool = string.Empty;
				stageResult.TryGetValue ("NEW_STAGERECORD", out newStageScoreBool);
				if (newStageScoreBool == "Y") {

					return true;
				}
			}
			return false;
		}
		public static bool isMoveNextStage()
		{
			if (Util.ContainsKey (stageResult, "MOVE_NEXTSTAGE")) {
				string newStageScoreBool = string.Empty;
				stageResult.TryGetValue ("MOVE_NEXTSTAGE", out newStageScoreBool);
				if (newStageScoreBool == "Y") {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Zeros the four per-result deltas for shoes, exp, gold and ruby.
		/// </summary>
		public static void initChangedData()
		{
			changed_Exp = 0;
			changed_Shoes = 0;
			changed_Gold = 0;
			changed_Ruby = 0;
		}
		/// <summary>
		/// Empties both friend dictionaries and sets both sorted caches to null, so the next
		/// getSorted call rebuilds from fresh data.
		/// </summary>
		public static void kakaoDataInit()
		{
			appFriendDic.Clear();
			friendDic.Clear();
			sortedAppFriendList = null;
			sortedFriendList = null;
		}

		/// <summary>
		/// App friends are checked first, so an id in both dictionaries resolves to the
		/// appFriendDic entry; an unknown id is logged and returns null.
		/// </summary>
		public static GameUser getUser(string uid)
		{
			if (appFriendDic.ContainsKey(uid))
				return appFriendDic[uid];
			else if (friendDic.ContainsKey(uid))
				return friendDic[uid];
			else
			{
				Debug.LogWarning(uid + " is not your friend");
				return null;
			}
		}

		/// <summary>
		/// Built once, then the same list instance is returned until kakaoDataInit, so a caller
		/// that changes it changes the cache.
		/// </summary>
		public static List<GameUser> getSortedAppFriendList()
		{
			if (sortedAppFriendList != null) return sortedAppFriendList;

			if (appFriendDic.Count <= 0)
			{
				sortedAppFriendList = new List<GameUser>();
				return sortedAppFriendList;
			}

			List<GameUser> tempList = appFriendDic.Values.ToList();
			// Sorts by headStg, highest first, because the comparison takes g1 before g0.
			tempList.Sort(delegate (GameUser g0, GameUser g1) { return g1.headStg.CompareTo(g0.headStg); });

			sortedAppFriendList = new List<GameUser>();
			sortedAppFriendList.AddRange(tempList);

			return sortedAppFriendList;
		}

		/// <summary>
		/// Adds the key or overwrites its value; it does nothing if gameOptions is null.
		/// </summary>
		public static void SetGameOptions(string key, string data)
		{
			if (gameOptions != null) {
				if (gameOptions.ContainsKey (key)) {
					gameOptions [key] = data;
				} else {
					gameOptions.Add (key, data);
				}
			}
		}

		/// <summary>
		/// Splits friends on the first character of f_Nick. Nicknames starting below U+3030 go to
		/// en_list, and empty nicknames and all others go to ko_list. Each part is sorted by
		/// nickname.
		/// </summary>
		public static List<GameUser> getSortedFriendList()
		{
			if (sortedFriendList != null) return sortedFriendList;

			if (friendDic.Count <= 0)
			{
				sortedFriendList = new List<GameUser>();
				return sortedFriendList;
			}


			List<GameUser> tempList = friendDic.Values.ToList();
			List<GameUser> ko_list = new List<GameUser>();
			List<GameUser> en_list = new List<GameUser>();

			foreach (GameUser gameUser in tempList)
			{
				if (gameUser.f_Nick.Length > 0 && gameUser.f_Nick[0] < '\u3030') en_list.Add(gameUser);
				else ko_list.Add(gameUser);
			}

			ko_list.Sort(delegate (GameUser g0, GameUser g1) { return g0.f_Nick.CompareTo(g1.f_Nick); });
			en_list.Sort(delegate (GameUser g0, GameUser g1) { return g0.f_Nick.CompareTo(g1.f_Nick); });

			sortedFriendList = new List<GameUser>();
			// ko_list comes first, so every nickname below U+3030 sorts after all the others,
			// whatever their order within each part.
			sortedFriendList.AddRange(ko_list);
			sortedFriendList.AddRange(en_list);

			return sortedFriendList;
		}

		/// <summary>
		/// Stores the caller's dictionaries and string as references, not copies, so later changes
		/// by the caller show up here. stageRatings is replaced as given, so a null rate makes
		/// getTotalStar throw.
		/// </summary>
		public static void setLockInfoAndRateAndExtraStageData(int cs, Dictionary<string, string> lockInfo, string rate, Dictionary<string, string> _extraStageData)
		{
			headStage = cs;
			headStageInfo = lockInfo;
			stageRatings = rate;
			extraStageData = _extraStageData;
			Debug.Log (" set GAME_DATA.StageInfo,Rate,ExtraStage Data");
			Debug.Log(" GAME_DATA.headStage=" + headStage +",GAME_DATA.stageRatings=" +stageRatings);
		}
	}
	/// <summary>
	/// Static price tables and pet prices; nothing in this class fills or reads them.
	/// </summary>
	public class Shop
	{
		public static Dictionary<string, string> levelupPriceLink = new Dictionary<string, string> ();
		public static List<ItemPrice> lifePriceList = new List<ItemPrice>();
		public static List<ItemPrice> itemPriceList = new List<ItemPrice>();
		public static List<ItemPrice> moneyPriceList = new List<ItemPrice>();
		public static List<ItemPrice> goldPriceList = new List<ItemPrice>();
		public static Dictionary<string, ItemPrice> characterPriceList = new Dictionary<string, ItemPrice>();
		public static int petPrice = 0;
		public static int petSlotPrice = 0;
		public static string[] petList;
		public static Dictionary<string, List<ItemPrice>> levelupPriceList = new Dictionary<string, List<ItemPrice>>();
	}

	/// <summary>
	/// One friend's record. headStg is the key for the app-friend sort, and f_Nick is the key for
	/// the friend sort, so f_Nick must not be null once it is sorted.
	/// </summary>
	public class GameUser
	{
		public string userID;
		public int socialFlag;

		public List<string> equipCharacters = new List<string>();

		public int nextSendHeartTime;
		public int nextRequestHeartTime;
		public int nextRequestTicketTime;
		public string image_url;
		public string nickname;
		public bool invited;

		public DateTime updatedSendHeartDate = DateTime.Now;
		public DateTime updatedRequestHeartDate = DateTime.Now;
		public DateTime updatedRequestTicketDate = DateTime.Now;

		public int stageNumber;
		public int stageStar;

		public string f_Nick;
		public int shoesGift_time;
		public int requestShoe_time;
		public int requestKey_time;
		public int requestRuby_time;
		public int share_time;
		public DateTime updatedTime = DateTime.Now;
		public int headStg;
		public string ratings;
		public string charInfo;
		public Dictionary<string, string> ext;
	}

	/// <summary>
	/// Wraps an array of GameUser.
	/// </summary>
	public class GameUserGroup {
		public GameUser[] gameUserArr;
	}
}
