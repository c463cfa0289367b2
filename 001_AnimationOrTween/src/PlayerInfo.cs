/*
 * Keeps the player's save state in PlayerPrefs: badge counts, stage results, owned and equipped
 * characters, currencies and settings. MyBadgeData holds six per-character badge counters and
 * rewrites them as one pipe-joined string after each change. PlayerInfo is a lazily created
 * singleton. LoadLocalDatas must run before any stage or character lookup, since it either seeds a
 * new profile through StartLocalData or rebuilds the stage results and character list from saved
 * entries and refills the equip slots. Win and loss reports update the matching StageResult, and a
 * first clear of the current stage advances currStage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameMessage;
using JsonFx.Json;

/// <summary>
/// Six badge counters indexed by character id, each capped at GameData.maxBadge; every change is
/// written to PlayerPrefs at once, so no separate save call is needed.
/// </summary>
public class MyBadgeData
{
	public int lastBadgeCharaId;
	/// <summary>
	/// Fixed length of six: ids outside 0 to 5 are ignored by the setters and read back as 0.
	/// </summary>
	int[] badgeDatas = new int[6];
	
	public MyBadgeData ()
	{
	}
	public int GetCount()
	{
		return GetCount(lastBadgeCharaId);
	}
	public int GetCount(int charaId)
	{
		// Out-of-range ids return 0 rather than throwing, so GetCount(6) or GetCount(-1) gives 0.
		if(charaId < 0 | charaId >= badgeDatas.Length)
			return 0;
		
		return badgeDatas[charaId];		
	}
	public void AddBadge(int charaId,int count)
	{
		if(charaId < 0 | charaId >= badgeDatas.Length)
			return;

		// Only the upper end is clamped: with a cap of 10, a counter at 8 plus 3 stores 10, while
		// a negative count can take it below zero.
		badgeDatas[charaId] += count;			
		
		if(badgeDatas[charaId] >= GameData.maxBadge)
		{
			badgeDatas[charaId] = GameData.maxBadge;
		}
		
		SaveLocalData();		
		
	}
	public void SetBadgeCount(int charaId,int count)
	{
		if(charaId < 0 | charaId >= badgeDatas.Length)
			return;

		badgeDatas[charaId] = count;

		if(badgeDatas[charaId] >= GameData.maxBadge)
		{
			badgeDatas[charaId] = GameData.maxBadge;
		}
		
		SaveLocalData();	
	}
	public void ResetData()
	{
		for (int i = 0; i < badgeDatas.Length; i++) 
		{
			badgeDatas[i] = 0;
		}
		
		SaveLocalData();
	}
	public void LoadLocalData()
	{
		// GetInt returns 0 for a missing key, so a fresh install points at character 0.
		lastBadgeCharaId = PlayerPrefs.GetInt("lastBadgeCharaId");
		
		string sData = PlayerPrefs.GetString("MyBadgeData");
		
		Debug.Log("MyBadgeData LoadLocalData sData "+sData );	

		if(string.IsNullOrEmpty(sData)) return;
		
		string[] sTmp = sData.Split('|');

		// Parts are parsed in order into the leading counters, so "1|0|5" restores counters 0 to 2
		// as 1, 0 and 5 and leaves the rest untouched.
		for (int i = 0; i < sTmp.Length; i++) 
		{
			badgeDatas[i] = int.Parse(sTmp[i]);
		}						
		
		Debug.Log("MyBadgeData LoadLocalData sData "+sData + " "+sTmp.Length);		
	}
	public void SaveLocalData()
	{
		PlayerPrefs.SetInt("lastBadgeCharaId",lastBadgeCharaId);
		
		// Builds the string LoadLocalData splits, with a separator between entries but none at the
		// end, e.g. six counters give "1|0|5|0|0|2".
		string sData = string.Empty;
		
		for (int i = 0; i < badgeDatas.Length; i++) 
		{
			sData		+=	badgeDatas[i].ToString();
			
			if(i < badgeDatas.Length - 1)
			{
				sData		+=	"|";
			}
		}
		
		PlayerPrefs.SetString("MyBadgeData",sData);
		Debug.Log("MyBadgeData SaveLocalData sData " + sData );	
		
	}
}

/// <summary>
/// Singleton holding the player's progress; the currency and setting properties cache their
/// PlayerPrefs value behind a -1 sentinel and write through on every set.
/// </summary>
public class PlayerInfo
{
	//save
	private const string keyMaxStage = "maxStage";
	private const string keyCurrStage = "currStage";
	private const string keyFirstPlay = "firstPlay";
	
	private const string keyHeart = "heart";
	private const string keyGold = "godl";
	private const string keyRuby = "ruby";
	private const string keyFriendPoint = "friendPoint";
	
	private const string keySoundBGM = "keySoundBGM";
	private const string keySoundFX = "keySoundFX";
	
	private const string KeySelectedLanguage = "KeySelectedLanguage";

	public int maxStage;
	public int isFirstPlay;
	
	/// <summary>
	/// -1 until a load or seed assigns it; the setter caps it at 90, so setting 95 stores 90.
	/// </summary>
	private int _currStage = -1;
	/// <summary>
	/// One entry per slot, holding references to the same CharaData objects as _charaDataList; a
	/// slot nobody claims stays null.
	/// </summary>
	private CharaData[] _chararSlots = new CharaData[NPC.CHARA_CNT];	
	/// <summary>
	/// Keyed by 1-based stage number; GetStageResult assumes keys run from 1 up to Count with no
	/// gaps.
	/// </summary>
	public Dictionary<int, StageResult> _stageResults = new Dictionary<int, StageResult>();
	/// <summary>
	/// Type-major order: entry i has type CHARA_TYPE_ID_START + i / maxCostumeCount and costume
	/// COSTUME_ID_START + i % maxCostumeCount.
	/// </summary>
	public List<CharaData> _charaDataList = new List<CharaData>();
	public MyBadgeData myBadgeData = new MyBadgeData();
	
	private string	_selectedLanguage;
	
	private static PlayerInfo _inst;
	private int leftLifeTime;
	public bool isHeartCheckLock = false;
	public bool isServerDataReceived = false;
	
	// ep
	public Dictionary<int, EpisodeData> episodeDatas = new Dictionary<int, EpisodeData>();
	
	PlayerInfo()
	{
	}

	public int currStage
	{
		get{ 	return _currStage; }
		set
		{ 
			_currStage = value;
			if( _currStage > 90 ) _currStage = 90;
		}
	}
	
	public int maxCharaCount { 
		get {
			// Online the count follows the list's current size; offline it is type count times
			// costume count, which the rebuild loops use to create the list.
			if (NetworkManager.online) {
				return _charaDataList.Count;
			}
			else {
				return NPC.CHARA_TYPE_CNT * NPC.COSTUME_CNT;
			}
		} 
	}
	public int maxCostumeCount  { 
		get {
			// Integer division: 12 entries over 4 types gives 3 costumes per type.
			return this.maxCharaCount / NPC.CHARA_TYPE_CNT;
		} 
	}
	public int slotCount { get { return NPC.CHARA_CNT; } }
	
	/// <summary>
	/// -1 marks a value not yet read from PlayerPrefs; the first get loads it, so a stored -1 would
	/// be reread on every get.
	/// </summary>
	private int _ruby = -1;
	private int _gold = -1;
	public int maxHeartCount = 5;
	private int _heart = -1;
	private int _friendPoint = -1;
	private int _totalStarPoint = -1;
	private int _soundBGM = -1;
	private int _soundFX = -1;
	
	public int changed_Ruby = 0;
	public int changed_Gold = 0;
	public int changed_Heart = 0;
	public int changed_FriendPoint = 0;
	
	public int ruby
	{
		get{ 
			if( _ruby == -1 )
				_ruby = PlayerPrefs.GetInt( keyRuby ); 
			return _ruby;
		}
		set{ 
			_ruby = value; 
			PlayerPrefs.SetInt( keyRuby, _ruby );
		}
	}
	public int gold
	{
		get{ 
			if( _gold == -1 )
				_gold = PlayerPrefs.GetInt( keyGold );
			return _gold;
		}
		set{ 
			_gold = value; 
			PlayerPrefs.SetInt( keyGold, _gold );
		}
	}
	
	public int heart
	{
		get{ 
			if( _heart == -1 )
				_heart = PlayerPrefs.GetInt( keyHeart );
			return _heart;
		}
		set{ 
			_heart = value; 
			PlayerPrefs.SetInt( keyHeart, _heart );
		}
	}
	
	public int friendPoint
	{
		get{ 
			if( _friendPoint == -1 )
				_friendPoint = PlayerPrefs.GetInt( keyFriendPoint );
			return _friendPoint;
		}
		set{ 
			_friendPoint = value; 
			PlayerPrefs.SetInt( keyFriendPoint, _friendPoint );
		}
	}
	
	public int totalStarPoint
	{
		get{ 
			// Never read from or written to PlayerPrefs; starts at 0 and is kept in memory only.
			if( _totalStarPoint == -1 )
				_totalStarPoint = 0;
			
			return _totalStarPoint;
		}
		set{ _totalStarPoint = value; }
	}
	
	public int soundBGM
	{
		get{ 
			if( _soundBGM == -1 )
				_soundBGM = PlayerPrefs.GetInt( keySoundBGM, 1 );
			return _soundBGM;
		}
		set{ 
			_soundBGM = value; 
			PlayerPrefs.SetInt( keySoundBGM, _soundBGM );
		}
	}
	
	public int soundFX
	{
		get{ 
			if( _soundFX == -1 )
				_soundFX = PlayerPrefs.GetInt( keySoundFX, 1 );
			return _soundFX;
		}
		set{
			_soundFX = value; 
			PlayerPrefs.SetInt( keySoundFX, _soundFX );
		}
	}
	
	public string selectedLanguage
	{
		get{ 
			if( string.IsNullOrEmpty(_selectedLanguage) )
				_selectedLanguage = PlayerPrefs.GetString( KeySelectedLanguage, string.Empty ); 
			return _selectedLanguage;
		}
		set{ 
			_selectedLanguage = value; 
			PlayerPrefs.SetString( KeySelectedLanguage, _selectedLanguage );
		}
	}
	
	
	public  static PlayerInfo instance
	{
		get 
		{
			if( _inst == null )
			{
				_inst = new PlayerInfo();
			}
			return _inst;
		}	
	}
	
	/// <summary>
	/// Clears only the first-play flag; the next LoadLocalDatas then seeds a new profile, replacing
	/// stages, characters and currencies.
	/// </summary>
	public void ResetData()
	{
		isFirstPlay = 0;
		
		PlayerPrefs.SetInt( keyFirstPlay, 0 );
	}
	
	public void StartLocalData()
	{
		isFirstPlay = 1;
		PlayerPrefs.SetInt( keyFirstPlay, isFirstPlay );
        maxStage = StagesData.instance.GetMaxStage();
		
		_stageResults.Clear();
		// Stages 1 to maxStage get fresh, reset results rather than loaded ones.
		for (int i = 0; i < maxStage; i++)
		{
			StageResult result = new StageResult();
			result.ResetData();
			result.stageNumber = i+1;
			AddStageResult(result);
		}
		currStage = 1;
		PlayerPrefs.SetInt( keyCurrStage, currStage );
        _charaDataList.Clear();
        // With 3 costumes per type, entry 4 gets type START + 1 and costume START + 1.
        for (int i = 0; i < this.maxCharaCount; i++) {
            CharaData data = new CharaData();
            data.charaTypeId = NPC.CHARA_TYPE_ID_START + (int)(i / this.maxCostumeCount);
            data.costumeId = NPC.COSTUME_ID_START + (int)(i % this.maxCostumeCount);
            data.ResetData();
            _charaDataList.Add(data);
        }
		
		// These ids are compared directly with charaTypeId and costumeId, which include the NPC
		// start offsets; costume 0 of each listed type becomes owned.
		SetBuyCharacter(4, 0);
		SetBuyCharacter(0, 0);
		SetBuyCharacter(1, 0);
		SetBuyCharacter(3, 0);
		SetBuyCharacter(5, 0);
		SetBuyCharacter(2, 0);
		
		// Must follow the list rebuild, because SetCharaEquipped looks characters up in it.
		StartSlotData();
		
		heart = 10;
		ruby = 1000;
		gold = 100000;
		
		totalStarPoint = 0;
		
		StoreDatas.instance.FirstClientData();
	}
	
	public void StartSlotData()
	{
		SetCharaEquipped(0, 0, 0);
		SetCharaEquipped(1, 1, 0);
		SetCharaEquipped(2, 2, 0);
		SetCharaEquipped(3, 3, 0);
	}
	
	public void LoadLocalDatas()
	{
		if(!PlayerPrefs.HasKey( keyFirstPlay ))
		{
			isFirstPlay = 0;
		}
		else
		{
			isFirstPlay = PlayerPrefs.GetInt( keyFirstPlay );
		}
		
		if(isFirstPlay == 0)
		{
			StartLocalData();
		}
		else
		{
			maxStage = StagesData.instance.GetMaxStage();
			currStage = PlayerPrefs.GetInt( keyCurrStage );
			// A missing stage key reads as 0 and is corrected to 1 and saved.
			if(currStage == 0)
			{
				currStage = 1;
				PlayerPrefs.SetInt( keyCurrStage, currStage );
			}
			
			_stageResults.Clear();
			
			// Only stages 1 to currStage are loaded, so later stages have no result and
			// GetStageResult returns null for them.
			for (int i = 0; i < currStage; i++)
			{
				StageResult result = new StageResult();
				result.stageNumber = i+1;
				result.LoadLocalData();
				AddStageResult(result);
			}
			this._charaDataList.Clear();
			for (int i = 0; i < this.maxCharaCount; ++i) {
				CharaData data = new CharaData();
				data.charaTypeId = NPC.CHARA_TYPE_ID_START + (int)(i / this.maxCostumeCount);
				data.costumeId = NPC.COSTUME_ID_START + (int)(i % this.maxCostumeCount);
				data.LoadLocalData();
				data.SaveLocalData();
				this._charaDataList.Add(data);
				// Equipped characters return to the slot stored in their slotIndex.
				if (data.isEquipped == NPC.EQUITTED) {
					this._chararSlots[data.slotIndex] = data;
				}
			}

		}
		
		myBadgeData.LoadLocalData();
		
	}
	
	/// <summary>
	/// Saves currStage, every stage result and the badges; currencies and characters are left out,
	/// as their own setters and mutators already save on each change.
	/// </summary>
	public void SaveLocalDatas()
	{
		PlayerPrefs.SetInt( keyCurrStage, currStage );
		
		foreach(StageResult data in _stageResults.Values)
		{
			data.SaveLocalData();
		}
		myBadgeData.SaveLocalData();
		
	}
	
	/// <summary>
	/// Records a win; an unknown stage number (0, or above the loaded count) changes nothing.
	/// </summary>
	public void SetGameWinPlayerInfo(int stageNumber, ResultData resultData)
	{
		StageResult pastData = GetStageResult(stageNumber);
		
		if(pastData != null)
		{	
			pastData.playCount++;
			pastData.lastScore = resultData.GetResultScore();
			pastData.lastStarLevel = resultData.GetResultStar();
			if(pastData.bestScore < pastData.lastScore)
			{
				pastData.bestScore = pastData.lastScore;
			}
			if(pastData.bestStarLevel < pastData.lastStarLevel)
			{
				pastData.bestStarLevel = pastData.lastStarLevel;
			}
			pastData.SaveLocalData();
			// 첫 클리어 이벤트
			if(stageNumber == currStage)
			{
				// Only winning the current frontier stage counts as a first clear; replaying an
				// earlier stage skips this block.
				PlayResultData.SetClearEvent(stageNumber);
				// currStage moves past stageNumber unless it is a locked episode stage; then
				// it is reassigned unchanged.
				if (!StageManager.instacne.IsEpisodeStage(stageNumber) || StageManager.instacne.IsEpisodeUnlock(stageNumber) == true) {
					currStage = stageNumber + 1;
				}
				else {
					currStage = stageNumber;
				}
				// When currStage stayed the same, AddStageResult merges this reloaded copy into
				// the existing entry instead of adding one.
				StageResult resultData2 = new StageResult();
				resultData2.stageNumber = currStage;
				resultData2.LoadLocalData();
				AddStageResult(resultData2);
				
				PlayerPrefs.SetInt( keyCurrStage, currStage );
			}
		}
		
	}
	
	public void SetGameOverPlayerInfo(int stageNumber)
	{
		
		StageResult pastData = GetStageResult(stageNumber);
		
		if(pastData != null)
		{	
			pastData.playCount++;
			
			pastData.failCount++;
			
			pastData.SaveLocalData();
			
		}
		
	}
	
	public StageResult GetStageResult(int stageNumber)
	{
		// With 5 loaded results, 6 and 0 return null; negative numbers fall through to the key
		// lookup.
		if( stageNumber > _stageResults.Count || stageNumber == 0 )
			return null;
		
		if( _stageResults.ContainsKey(stageNumber) )
			return _stageResults[stageNumber];
		else
			return null;
	}
	
	public bool IsClearStage(int stageNumber)
	{
		StageResult _result = GetStageResult( stageNumber );
		if( _result == null )
			return false;
		
		if( _result.bestScore <= 0 )
			return false;
		else
			return true;
	}
	
	public void AddStageResult(StageResult data)
	{
		// An existing entry is kept and updated: last values copied, best values raised only when
		// higher; the passed object is then discarded.
		if(_stageResults.ContainsKey(data.stageNumber))
		{
			_stageResults[data.stageNumber].lastScore = data.lastScore;
			_stageResults[data.stageNumber].lastStarLevel = data.lastStarLevel;
			if(_stageResults[data.stageNumber].bestScore < data.bestScore)
			{
				_stageResults[data.stageNumber].bestScore = data.bestScore;
			}
			if(_stageResults[data.stageNumber].bestStarLevel < data.bestStarLevel)
			{
				_stageResults[data.stageNumber].bestStarLevel = data.bestStarLevel;
			}
		}
		else 
		{
			_stageResults.Add(data.stageNumber, data);	
		}
	}
	
	
	public CharaData GetCharaSlotsData(int slotIdx)
	{
		return _chararSlots[slotIdx];
	}
	public CharaData GetCharaData(int charaTypeId, int costumeId) {
		for (int i = 0; i < this._charaDataList.Count; ++i) {
			if (this._charaDataList[i].charaTypeId == charaTypeId
                && this._charaDataList[i].costumeId == costumeId)
			{
            	return this._charaDataList[i];
			}
        }
		return null;
	}
	
	public bool HasCharacterType(int characterId)
	{
		// Decides from the first entry with this type id, which in type-major order is its lowest
		// costume.
		for (int i = 0; i < this.maxCharaCount; ++i) {
			if (this._charaDataList[i].charaTypeId == characterId) {
				if( this._charaDataList[i].isBelongTo == NPC.BELONG_TO)
				{
					return true;
				}
				else {
					return false;
				}
			}
        }
		return false;
	}
	
	public int GetEmptyCostumeId(int characterId) {
		// Returns the first unowned costume of the type, or -1 when all are owned or the type is
		// unknown.
		for (int i = 0; i < this.maxCharaCount; ++i) {
			if (this._charaDataList[i].charaTypeId == characterId && this._charaDataList[i].isBelongTo == NPC.UNBELONG) {
				return this._charaDataList[i].costumeId;
			}
        }
		return -1;
	}
	
	public bool IsCharaBelongTo(int characterId, int costumeId)
	{
		for (int i = 0; i < this.maxCharaCount; ++i) {
			if (this._charaDataList[i].charaTypeId == characterId && this._charaDataList[i].costumeId == costumeId) {
				if( this._charaDataList[i].isBelongTo == NPC.BELONG_TO)
				{
					return true;
				}
				else {
					return false;
				}
			}
        }
		return false;
	}
	public void SetBuyCharacter(int characterId, int costumeId) {
		for (int i = 0; i < this.maxCharaCount; ++i) {
			if (this._charaDataList[i].charaTypeId == characterId && this._charaDataList[i].costumeId == costumeId) {
				this._charaDataList[i].isBelongTo = NPC.BELONG_TO;
				this._charaDataList[i].SaveLocalData();
				return;
			}
        }
	}
	
	public bool IsCharaEquipped(int charaTypeId, int costumeId)
	{
		for (int i = 0; i < this._chararSlots.Length; ++i) {
			if (this._chararSlots[i].charaTypeId == charaTypeId && this._chararSlots[i].costumeId == costumeId) {
				return true;
			}
		}
		return false;
	}
	public bool IsCharaTypeEqupped (int charaTypeId) {
		for (int i = 0; i < this._chararSlots.Length; ++i) {
			if (this._chararSlots[i].charaTypeId == charaTypeId) {
				return true;
			}
		}
		return false;
	}
	public void SetSlotChara (CharaData data) {
		if (data != null && data.slotIndex != -1) {
			this._chararSlots[data.slotIndex] = data;
		}
	}
	public void SetCharaEquipped(int slotIdx, int charaTypeId, int costumeId)
	{
		CharaData targetData = null;
		for (int i = 0; i < this.maxCharaCount; ++i) {
			if (this._charaDataList[i].charaTypeId == charaTypeId && this._charaDataList[i].costumeId == costumeId) {
				targetData = this._charaDataList[i];
				break;
			}
        }

		// The slot's current occupant is flagged unequipped and saved first, even when the target
		// is missing.
		CharaData currData = this._chararSlots[slotIdx];
		if (currData != null) {
			currData.isEquipped = NPC.UNEQUITTED;
			currData.slotIndex = -1;
			currData.SaveLocalData();
		}
		
		// The target is equipped only if it is not equipped already, so a character cannot be
		// placed into a second slot this way.
		if (targetData != null && targetData.isEquipped == NPC.UNEQUITTED) {
			targetData.isEquipped = NPC.EQUITTED;
			targetData.slotIndex = slotIdx;
			this._chararSlots[slotIdx] = targetData;
			targetData.SaveLocalData();
		}
		
	}
	
	
	
	/// <summary>
	/// Reports whether the player owns every character a random box can give; unknown item codes
	/// return false.
	/// </summary>
	public bool HasAllRandomBoxChar( string itemCode )
	{
		if( !StoreDatas.instance.randomBoxDisplayDatas.ContainsKey( itemCode ) )
			return false;
		
		else if( "R_Badge_01" == itemCode ) {
			int charaType;
			int costume;
			for (charaType = NPC.CHARA_TYPE_ID_START; 
				charaType < NPC.CHARA_TYPE_ID_START + NPC.CHARA_TYPE_CNT;
				++charaType) {
				costume = GameData.badgeLevel;
                if (!this.IsCharaBelongTo(charaType, costume)) {
					return false;
                }
            }
		}
		else
		{
			List<RandomBoxData> itemDatas = StoreDatas.instance.randomBoxDisplayDatas[ itemCode ];
			for (int i = 0; i < itemDatas.Count; i++)
			{
				RandomBoxData itemData = itemDatas[i];
				if( itemData.itemType == RandomBoxData.ItemType.Char )
				{
					if( IsCharaBelongTo(itemData.charId, itemData.costumeId) == false )
						return false;
				}
			}
		}
		
		return true;
	}
	
	public void GetReward( RewardData data )
	{
		// Kinds absent from the reward give 0; adding through the properties saves each total.
		int gold = data.GetRewardNum( RewardKind.GOLD );
		int heart = data.GetRewardNum( RewardKind.HEART );
		int ruby = data.GetRewardNum( RewardKind.RUBY );
		this.gold += gold;
		this.ruby += ruby;
		this.heart += heart;
	}

	public void RefreshFromServerDatas() {
		this.isServerDataReceived = true;
		this.maxHeartCount = 5;
		// The heart cap resets to 5 and rises to 8 only while the "H_Slot_01" item is held with a
		// quantity above 0.
		if (StoreDatas.instance.myItemDic.ContainsKey("H_Slot_01") && StoreDatas.instance.myItemDic["H_Slot_01"].quentity > 0) {
			this.maxHeartCount = 8;
		}
	}
	
	public void Update() {
		if (this.isServerDataReceived) {
			this.leftLifeTime = (int)GameData.getNextHeartTime();
			// Each call with server data, hearts below the cap, no lock and the timer at or below
			// 0 sends a tick, so it repeats until one of these changes.
			if (this.heart < this.maxHeartCount && this.isHeartCheckLock == false && this.leftLifeTime <= 0) {
				LormevexServer.instance.SendLifeTick();
			}
		}
	}
}
