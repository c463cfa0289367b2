/*
 * Drives one world-map stage node. It reads its stage number from the GameObject name, shows a
 * locked, current or cleared look based on PlayerInfo and saved results, and sends a tap on its
 * button to the READY panel. A friend panel shows up to onFriends.Length user portraits taken from
 * GameData.stageOnDic; tapping a portrait either opens the panel through StageManager or offers a
 * heart popup for that user. The coroutines play the map events after a game: ClearEvent
 * re-reveals this stage's stars, while NextEvent waits for that to finish, scrolls WorldScroll
 * here and unlocks the stage; both report back through PlayResultData.
 */
using UnityEngine;
using System.Collections;

public class StageSelect : MonoBehaviour {

	const string CLEAR_NUM_FORMAT = "Num_Map_Clear_0{0}";
	const string SELECT_NUM_FORMAT = "Num_Map_Select_0{0}";

	const string IMG_NAME_WOLRD_MAP_CLEAR = "WorldMap_Clear";
	const string IMG_NAME_WOLRD_MAP_LOCK = "WorldMap_Lock";
	const string IMG_NAME_WOLRD_MAP_SELECT = "WorldMap_Select";

	public enum Direction {
		Left,
		Right,   
		Up,
		Down,
	}
	public Direction direction = Direction.Right;

	public enum State
	{
		ClearStage,
		CurrentStage,
		DontClearStage,
		ClearEvent,
		NextEvent,
	}
	State _state = State.DontClearStage;

	tk2dUIItem item;
	public int stageNumber;
	public UISprite imgPoint;
	public UISprite [] imgStars = new UISprite[3];
	public UILabel lblStageNumber;
	public UIButton btnStage;
	public ParticleSystem psCurrStage;

	public GameObject pnlStageOnFriends;
	public StageOnFriend [] onFriends = new StageOnFriend[3];
	StageOnData stageOnData;

	/// <summary>
	/// Best star count (0..3) cached by SetStageState; ClearEvent reveals this many stars without
	/// reading the results again.
	/// </summary>
	int starLevel;

	/// <summary>
	/// Tracks whether the friend panel's open animation has played; OpenFriends and CloseFriends
	/// act only on a change of this flag, and portrait taps pick a user only while it is true.
	/// </summary>
	bool isFriendOpen = false;

	public void SetStageInfo()
	{
		string name = gameObject.name;
		// The name must hold an integer as its second underscore-separated part, e.g. A_12 gives
		// 12; without one, the index or int.Parse throws.
		string [] split = name.Split('_');
		stageNumber = int.Parse(split[1]);
		SetStageNumber();

		SetStageState();

		SetStageOnFriends();
	}

	/// <summary>
	/// Compares with PlayerInfo.currStage: higher stages look locked with no label or stars; the
	/// current stage shows its best stars and uses the clear sprite only with a positive best
	/// score; lower stages use the clear sprite with their best stars, or 0 when no result exists.
	/// </summary>
	void SetStageState()
	{
		PlayerInfo p = PlayerInfo.instance;

		psCurrStage.gameObject.SetActive(false);
				
		if( stageNumber > p.currStage )
		{
			lblStageNumber.gameObject.SetActive(false);
			SetStar(0);
			imgPoint.spriteName = IMG_NAME_WOLRD_MAP_LOCK;
		}
		else if( stageNumber == p.currStage )
		{			
			lblStageNumber.gameObject.SetActive(true);

			StageResult result = p.GetStageResult(stageNumber);
			starLevel = 0;
			if( result != null )
			{
				if( result.bestScore > 0 )
				{
					imgPoint.spriteName = IMG_NAME_WOLRD_MAP_CLEAR;
					starLevel = result.bestStarLevel;
				}
				else
				{
					imgPoint.spriteName = IMG_NAME_WOLRD_MAP_SELECT;
				}
			}
			else
			{
				imgPoint.spriteName = IMG_NAME_WOLRD_MAP_SELECT;
			}
			
			SetStar(starLevel);
			// The current-stage particle starts 2 seconds later; LockStage cancels this pending
			// call.
			Invoke("_showPsCurrStage", 2f);
		}
		else
		{
			StageResult result = p.GetStageResult(stageNumber);
			starLevel = 0;
			if( result != null )
			{
				starLevel = result.bestStarLevel;
			}

			SetStar(starLevel);
			imgPoint.spriteName = IMG_NAME_WOLRD_MAP_CLEAR;
		}
	}

	void _showPsCurrStage()
	{
		psCurrStage.gameObject.SetActive(true);
		psCurrStage.Play();
	}

	/// <summary>
	/// Forces the locked look regardless of progress and stops the particle, including one still
	/// waiting on the 2-second Invoke.
	/// </summary>
	public void LockStage()
	{		
		lblStageNumber.gameObject.SetActive(false);
		SetStar(0);
		imgPoint.spriteName = IMG_NAME_WOLRD_MAP_LOCK;

		psCurrStage.gameObject.SetActive(false);
		
		CancelInvoke("_showPsCurrStage");
		psCurrStage.gameObject.SetActive(false);
		psCurrStage.Stop();
	}

	void SetStageNumber()
	{
		lblStageNumber.gameObject.SetActive(true);
		lblStageNumber.text = stageNumber.ToString();				
	}

	/// <summary>
	/// Expects 0..3: the first starLevel stars are shown and the rest hidden, e.g. 2 shows
	/// imgStars[0] and [1] and hides [2].
	/// </summary>
	public void SetStar(int starLevel)
	{
		for(int i=0; i<starLevel; i++)
		{
			imgStars[i].gameObject.SetActive(true);
		}

		for(int i=starLevel; i<3; i++)
		{
			imgStars[i].gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		// Only logs which node has a missing inspector reference; nothing is disabled.
		if( imgPoint == null || 
			imgStars[0] == null || imgStars[1] == null || imgStars[2] == null ||
			lblStageNumber == null || btnStage == null || psCurrStage == null || pnlStageOnFriends == null)
		{
			Debug.LogError("StageSelect Awake " + gameObject.name);
		}
	}

	void Start () {
		Init();
	}

	public void Init()
	{
		string name = gameObject.name;
		string [] split = name.Split('_');
		stageNumber = int.Parse(split[1]);

		for(int i=0; i<onFriends.Length; i++)
		{
			// Every friend slot reports its taps back to OnClickStageOnFriends.
			onFriends[i].onStageOnFriends = OnClickStageOnFriends;
		}

		// Removing before adding keeps a single ClickAction subscription if Init runs more than
		// once.
		UIEventListener.Get(btnStage.gameObject).onClick -= ClickAction;
		UIEventListener.Get(btnStage.gameObject).onClick += ClickAction;
	}

	public void InitFriendTransform( Vector3 localPos, Vector3 localEulerAngles, Vector3 localScale )
	{
		pnlStageOnFriends.transform.localPosition = localPos;
		pnlStageOnFriends.transform.localEulerAngles = localEulerAngles;
		pnlStageOnFriends.transform.localScale = localScale;
	}

	void OnEnable() {

	}

	void GetState()
	{
	}

	/// <summary>
	/// Ignores taps on locked stages, when the stage-select view is not on top, and during a
	/// world-map event.
	/// </summary>
	void ClickAction(GameObject go)
	{
		if( PlayerInfo.instance.currStage < stageNumber )
		{
			return;
		}

		if( !UIMgr.instance.IsTopView(UI_VIEW.STAGE_SELECT) )
			return;

		if( PlayResultData.IsWorldMapEvent() )
			return;

		SoundManager.instance.Play(Sound.btn_click);

		// Clamps to the last playable index, e.g. with GetMaxStage() at 50 a stage numbered 50
		// becomes 49; the field itself is overwritten, so the node keeps the clamped number.
		if( stageNumber > StagesData.instance.GetMaxStage() - 1 )
		{
			stageNumber = StagesData.instance.GetMaxStage() - 1;
		}

		GameData.playStageNumber = stageNumber;		
		UIMgr.instance.ShowPanel(UI_VIEW.READY, null);
	}

	public void OnClickStageOnFriends(GameObject go)
	{
		if( pnlStageOnFriends == null )
			return;

		if( stageOnData == null )
			return;

		string nameId = go.name;
		// Characters 7 and 8 of the tapped object's name give a 1-based slot, e.g. 02 gives
		// position 2, which reads userIDs[1].
		int position = int.Parse(nameId.Substring(7, 2));			

		if( stageOnData.userIDs.Count < position )
			return;

		// The popup argument has the form userId|text, where text is text 1000003 followed by the
		// stage number.
		string msg = TextDatas.GetText(1000003) + " " + stageNumber.ToString();
		// With a single user the panel never opens (OpenFriends needs two or more), so the tap
		// goes straight to a heart popup unless that user is the local player.
		if( stageOnData.userIDs.Count == 1 )
		{
			StageManager.instacne.CloseStageFriend();

			if( stageOnData.userIDs[0] != GameData.localUser.userID )
			{
				msg = stageOnData.userIDs[0] + "|" + msg;
				UIMgr.instance.ShowPanel(UI_VIEW.POPUP_SEND_HEART, msg);
			}
			Debug.Log("OnClickStageOnFriends_01 UI_VIEW.HEART " + stageOnData.userIDs[0]);
		}		
		else if( isFriendOpen )
		{
			string userId = stageOnData.userIDs[position-1];			
			if( userId != GameData.localUser.userID )
			{
				msg = userId + "|" + msg;
				UIMgr.instance.ShowPanel(UI_VIEW.POPUP_SEND_HEART, msg);

				Debug.Log("OnClickStageOnFriends_01 send heart " + userId);
			}
			else
			{
				Debug.Log("OnClickStageOnFriends_01 not send heart 2 " + userId);

			}
		}
		else
		{
			// On a closed panel with several users, a tap only asks StageManager to open it; a
			// later tap picks a user.
			StageManager.instacne.OpenStageFriend(stageNumber);
		}
	}

	public void OpenFriends()
	{
		if( isFriendOpen )
			return;

		// Panels with zero or one user never animate, so isFriendOpen stays false for them.
		if( stageOnData == null || stageOnData.userIDs.Count <= 1 )
			return;

		if( direction == Direction.Right )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_right");
		}
		else if( direction == Direction.Left )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_left");
		}
		else if( direction == Direction.Up )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_up");
		}
		else if( direction == Direction.Down )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_down");
		}

		isFriendOpen = true;
	}

	public void CloseFriends()
	{
		if( !isFriendOpen )
			return;

		if( stageOnData == null || stageOnData.userIDs.Count <= 1 )
			return;

		if( direction == Direction.Right )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_right");
		}
		else if( direction == Direction.Left )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_left");
		}
		else if( direction == Direction.Up )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_up");
		}
		else if( direction == Direction.Down )
		{
			pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_down");
		}
		
		isFriendOpen = false;
	}

	void SetStageOnFriends()
	{
		if( pnlStageOnFriends == null )
			return;

		pnlStageOnFriends.gameObject.SetActive( true );
		for(int i=0; i<onFriends.Length; i++)
		{
			onFriends[i].gameObject.SetActive(false);
		}

		// A fresh StageOnData replaces the previous one on each call and is filled from
		// GameData.stageOnDic when the stage has an entry.
		stageOnData = new StageOnData();
		if( GameData.stageOnDic.ContainsKey( stageNumber ) )
		{
			stageOnData.Copy( GameData.stageOnDic[stageNumber] );
		}

		// On the player's current stage the list is replaced by the local user alone, so that node
		// shows only the player and its panel cannot open.
		if( PlayerInfo.instance.currStage == stageNumber )
		{
			stageOnData.userIDs.Clear();
			stageOnData.userIDs.Add( GameData.localUser.userID );
		}

		// Slot i always shows userIDs[i], which matches the position-1 lookup on tap; users that
		// GetGameUser cannot find leave their slot hidden, and users beyond the slot count are not
		// shown.
		for (int i = 0; i < stageOnData.userIDs.Count && i < onFriends.Length; i++)
		{
			lormevex.GameUser user = GameData.getGameUser( stageOnData.userIDs[i] );
			if( user == null )
				continue;
			
			onFriends[i].gameObject.SetActive(true);
			onFriends[i].SetInfo( user.userID );
		}
	}

	public void AniClearStage()
	{
		StartCoroutine( ClearEvent() );
	}

	public void AniNextStage()
	{
		StartCoroutine( NextEvent() );
	}

	/// <summary>
	/// Replays the clear in steps: select sprite and no stars; after 0.2 s the effect at this
	/// node's tk2d position mapped into effect-camera space, destroyed after 2 s; then the clear
	/// sprite; then one star every 0.2 s up to starLevel; finally EndClearEvent.
	/// </summary>
	IEnumerator ClearEvent()
	{	
		SetStageOnFriends();

		SetStar(0);
		imgPoint.spriteName = IMG_NAME_WOLRD_MAP_SELECT;		

		yield return new WaitForSeconds(0.2f);

		string prefabPath = "Effect/UI/fx_worldmap_C";		
		GameObject effectGo = Util.CreateGameObject( gameObject, prefabPath, "fx_worldmap_C" );
		Vector3 effectPos = CameraMgr.instance.ConvertTk2dToEffectPos( transform.position );
		effectGo.transform.position = effectPos;
		Destroy( effectGo, 2f );
		yield return new WaitForSeconds(0.2f);

		imgPoint.spriteName = IMG_NAME_WOLRD_MAP_CLEAR;		
		yield return new WaitForSeconds(0.2f);
				
		for(int i=0; i<starLevel; i++)
		{
			imgStars[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.2f);

		PlayResultData.EndClearEvent();
	}

	void HideStageOnFriends()
	{
		for(int i=0; i<onFriends.Length; i++)
		{
			onFriends[i].gameObject.SetActive(false);
		}			
	}

	/// <summary>
	/// Runs on the newly opened stage: it shows the locked look until the clear event ends, scrolls
	/// the map here, plays the unlock effect, rebuilds the node from PlayerInfo, and after 1 s
	/// opens the READY panel for this stage and ends the next-stage event.
	/// </summary>
	IEnumerator NextEvent()
	{		
		HideStageOnFriends();
		SetStar(0);
		imgPoint.spriteName = IMG_NAME_WOLRD_MAP_LOCK;

		// Polls once per frame, so the scroll starts only after the clear event has ended.
		while( PlayResultData.isClearEvent )
			yield return null;
				
		WorldScroll.instance.MoveStageEvent( stageNumber );
		// WorldScroll clears moveEvent once its tween time has passed.
		while( WorldScroll.instance.moveEvent )
			yield return null;

		string prefabPath = "Effect/UI/fx_world_S";		
		GameObject effectGo = Util.CreateGameObject( gameObject, prefabPath, "fx_world_S" );
		Vector3 effectPos = CameraMgr.instance.ConvertTk2dToEffectPos( transform.position );
		effectGo.transform.position = effectPos;
	yield return new WaitForSeconds(0.2f);
			
		SetStageState();
		SetStageNumber();

		SetStageOnFriends();

		yield return new WaitForSeconds(1f);

		GameData.playStageNumber = stageNumber;
		UIMgr.instance.ShowPanel(UI_VIEW.READY, null);
		
		
		PlayResultData.EndNextStageEvent();
	}

	public void AniOpenStage()
	{
		StartCoroutine( _OpenStage() );
	}

	/// <summary>
	/// Unlike NextEvent, this neither scrolls nor opens the READY panel; it only switches to the
	/// select sprite and records the stage as the one to play.
	/// </summary>
	IEnumerator _OpenStage()
	{
		string prefabPath = "Effect/UI/fx_world_S";		
		GameObject effectGo = Util.CreateGameObject( gameObject, prefabPath, "fx_world_S" );
		Vector3 effectPos = CameraMgr.instance.ConvertTk2dToEffectPos( transform.position );
		effectGo.transform.position = effectPos;
		yield return new WaitForSeconds(0.2f);

		imgPoint.spriteName = IMG_NAME_WOLRD_MAP_SELECT;
		yield return new WaitForSeconds(0.7f);

		GameData.playStageNumber = stageNumber;
		PlayResultData.EndNextStageEvent();
	}
}
