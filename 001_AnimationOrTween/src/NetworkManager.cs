/*
 * Keeps one persistent instance that subscribes to LormevexServer events and turns server
 * responses into game actions. OnServerReqComplete switches on the command name to refresh
 * PlayerInfo, advance LoginManager and broadcast Messenger events. It then broadcasts money or
 * gacha refreshes if the server flagged changes, clears those flags and decides when
 * server-supplied popups are shown. OnServerReqError clears popups and shows the message,
 * optionally restarting the app with or without logout when the popup closes. Update drives
 * PlayerInfo.Update every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class NetworkManager : MonoBehaviour
{
	public bool isLockKakaoUnregistEvent;
	
	public static bool online;
	
	private string temKakaoID = string.Empty;
	public static NetworkManager instance = null;
	
	/// <summary>
	/// The button result argument is not used; it always switches to the title state.
	/// </summary>
	public static void RestartApplication(string btnResutl)
	{
		SceneManager.instance.ChangeState(SCENE_STATE.TITLE);
		
		Debug.Log("Restart Application");
	}
	
	private void Awake()
	{
		
	}
	void Start()
	{
		// The first instance survives scene loads; any later copy destroys its whole GameObject at
		// once.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			
			// Removing each handler before adding it keeps it subscribed only once.
			LormevexServer.instance.onServerStart -= OnServerStart;
			LormevexServer.instance.onServerStart += OnServerStart;
			LormevexServer.instance.onServerReqError -= OnServerReqError;
			LormevexServer.instance.onServerReqError += OnServerReqError;
			LormevexServer.instance.onServerReqComplete -= OnServerReqComplete;
			LormevexServer.instance.onServerReqComplete += OnServerReqComplete;
			LormevexServer.instance.onServerState -= OnServerStatus;
			LormevexServer.instance.onServerState += OnServerStatus;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}
	public void OnServerReqComplete(string cmd, object reqData)
	{
		// The loading indicator is hidden for every completed command, before dispatch.
		UIMgr.instance.HideLoadingProgress ();

		switch (cmd)
		{
		case "ToC_AUTH":
			LoginManager.instance.NextStep();
			break;
		case "ToC_INIT":
			{
				// Player data is refreshed before online is set and the login step advances, so
				// later steps see the server values.
				PlayerInfo.instance.RefreshFromServerDatas();

				online = true;
				
				LoginManager.instance.NextStep();
				
				Messenger.Broadcast("UpdateMailCount");
				
				Messenger.Broadcast("RefreshMoneyInfo");
			}
			Debug.Log("test Messenger.Broadcast(Consts.InitComplete);");

			break;
		case "ToC_MAIL_LIST":
			Messenger.Broadcast("MAIL_LIST");
			Messenger.Broadcast("UpdateMailCount");
			break;
		case "ToC_ACCEPT_MAIL":
			ToC_ACCEPT_MAIL acceptMailData = (ToC_ACCEPT_MAIL)reqData;
			// An empty mailCode also reloads the mail list; ACCEPT_MAIL is broadcast with the code
			// either way.
			if (string.IsNullOrEmpty(acceptMailData.mailCode))
			{
				Messenger.Broadcast("MAIL_LIST");
			}
			Messenger.Broadcast("ACCEPT_MAIL", acceptMailData.mailCode);
			Messenger.Broadcast("UpdateMailCount");
			break;
		case "ToC_BUY_ITEM":
			{
				ToC_BUY_ITEM data = (ToC_BUY_ITEM)reqData;
				PlayerInfo.instance.RefreshFromServerDatas();
				
				Messenger.Broadcast("BUY_ITEM", data.itemCode);
				// Only these random-box item codes trigger the gacha refresh and the reward
				// broadcast.
				if (data.itemCode == "R_Friend_01" || data.itemCode == "R_Premium_01" ||
					data.itemCode == "R_Normal_01" || data.itemCode == "R_Normal_02" || 
					data.itemCode == "R_Normal_03" || data.itemCode == "R_Normal_04" || 
					data.itemCode == "R_Badge_01")
				{
					Messenger.Broadcast("refreshMyGachaInfo");
					Messenger.Broadcast("BUY_ITEM_RANDOMBOX", data.reward);
				}
				if (GameData.episodeOpenStage != 0)
				{
					// Sends the stored stage minus one, so 3 sends 2, then resets it to 0 so the
					// event fires once.
					Messenger.Broadcast("OpenEpisodeStage", GameData.episodeOpenStage - 1);
					GameData.episodeOpenStage = 0;
				}
				Messenger.Broadcast("UpdateMailCount");
				
				// A buyFlag of 1 sends both the in-game use event and the continue event for the
				// same item code.
				if (data.buyFlag == 1)
				{
					// 인게임에서 스킬 아이템 사용
					Messenger.Broadcast("BUY_ITEM_INGAME_USE", data.itemCode);
					Messenger.Broadcast("BUY_ITEM_CONTINUE", data.itemCode);
				}	
			}
			break;
		case "ToC_PLAY_GAME":
			Messenger.Broadcast("PLAY_GAME");
			break;
		case "ToC_FINISH_GAME":
			ToC_FINISH_GAME gameData = (ToC_FINISH_GAME)reqData;
			
			Messenger.Broadcast("FINISH_GAME");
			break;
		case "ToC_LIFE_TICK":
			// The life tick response releases the lock set around heart checks.
			PlayerInfo.instance.isHeartCheckLock = false;
			break;
		case "ToC_USE_GAME_ITEM":
			ToC_USE_GAME_ITEM useInGameItem = (ToC_USE_GAME_ITEM)reqData;
			// useFlag 1 means success and refreshes the in-game item info; any other value is
			// reported to SkillMgr as a failure.
			if (useInGameItem.useFlag == 1) {
				SkillMgr.instance.SuccessInGameItem ();
				Messenger.Broadcast ("RefreshInGameItemInfo");
			} 
			else 
			{
				SkillMgr.instance.FailInGameItem();
			}
			break;
			
		case "ToC_STAGE_SCORE_LIST":
			Messenger.Broadcast("STAGE_SCORE_LIST");
			break;
			// 친구 초대 기능
		case "ToC_INVITED_LIST":
			Messenger.Broadcast("INVITED_LIST");
			break;
		case "ToC_INVITE_FRIEND":
			Messenger.Broadcast("INVITE_FRIEND");
			break;
		case "ToC_SEND_MAIL":
			Messenger.Broadcast("SEND_MAIL");
			break;
		case "ToC_GOODS_INFO":
			ToC_GOODS_INFO pri = (ToC_GOODS_INFO)reqData;
			Messenger.Broadcast("GOODS_INFO", pri);
			break;
		case "ToC_WRITE_TIMELINE":
			break;
		case "ToC_COUPON":
			break;
		case "ToC_REFRESH_RUBY":
			Messenger.Broadcast("RefreshMoneyInfo");
			break;
		default:
			break;
		}
		
		// Checked after every command, then both flags are cleared, so each server-side change
		// triggers at most one broadcast per response.
		if (LormevexServer.instance.changedMoneyData == true)
		{
			Messenger.Broadcast("RefreshMoneyInfo");
		}
		if (LormevexServer.instance.changedFP == true)
		{
			Messenger.Broadcast("refreshMyGachaInfo");
		}
		
		LormevexServer.instance.changedMoneyData = false;
		LormevexServer.instance.changedFP = false;
		// After ToC_INIT, popups wait until the stage select state is active. After
		// ToC_FINISH_GAME, they go to PopupManager's waiting list and are cleared here. After any
		// other command, they are shown at once.
		if (cmd == "ToC_INIT")
		{
			if (SceneManager.instance.state != SCENE_STATE.SELECT_STAGE)
			{
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, CheckPopupFromServer);
			}
			else
			{
				CheckPopupFromServer();
			}
		} else if (cmd == "ToC_FINISH_GAME") {	
			PopupManager.instance.StoreWaitPopupList(GameData.popupList);	
			GameData.popupList = null;
		} else {
			CheckPopupFromServer();
		}
	}
	public void StartServer()
	{
		LormevexServer.instance.serverStart(LormevexServer.instance.GetServerFullURL());
	}
	public void OnServerStatus(string msg)
	{
		string changeMsg = msg.Replace('\n', ' ');
		if (Application.loadedLevelName == "loading")
		{
		}
	}
	public void OnServerStart(P_Popup popupData_p)
	{
		if (popupData_p != null) {
			Debug.Log ("GAME STARTED : " + popupData_p.ToString ());
		} else {
		}
	}
	public void OnServerReqError(string cmd, int action, string message)
	{
		Debug.LogError("OnServerReqError================= " + action);
		// Pending popups are cleared first so the error popup is not queued behind them.
		PopupManager.instance.ClearPopupData();
		// Action 2 restarts with logout after the popup closes, action 3 restarts without logout,
		// and 1 or any other value just shows the message.
		if (action == 1)
		{
			PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, message, null);
		}
		else if (action == 2)
		{
			StartCoroutine(ConnectErrorPopupWithLogout(message));
		}
		else if (action == 3)
		{
			StartCoroutine(ConnectErrorPopup(message));
		}
		else
		{
			PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, message, null);
		}
		UIMgr.instance.HideLoadingProgress ();
	}
	
	/// <summary>
	/// Opens the popup after 0.1 seconds; closing it runs the logout-and-restart handler.
	/// </summary>
	IEnumerator ConnectErrorPopupWithLogout(string message)
	{
		yield return new WaitForSeconds(0.1f);
		PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, message, OnRestartApplicationWithLogout);
	}
	/// <summary>
	/// Logs out through LineManager before the restart, which is passed "yes".
	/// </summary>
	private void OnRestartApplicationWithLogout(string btnResult)
	{		
		LineManager.instance.Logout ();

		SceneManager.instance.OnRestartApplication("yes");
	}
	IEnumerator ConnectErrorPopup(string message)
	{
		yield return new WaitForSeconds(0.1f);
		PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, message, SceneManager.instance.OnRestartApplication);
	}
	public void onPandoraHandler(PandoraManager.PandoraState ps) {
		Debug.Log ("networkManager.onPandoraHandler  " + ps);
		
		if( Loading.instance!=null && Loading.instance.btnKakaoLogin!=null ) 
			Loading.instance.btnKakaoLogin.gameObject.SetActive(false);
		
		switch( ps ) {
		case PandoraManager.PandoraState.NONE :
			break;
		}
	}
	
	// Helper
	private void setFriendDataIn_GAMEDATA(Dictionary<string, LineUser> fDic) {
		if(fDic==null) {
			return;
		}
		
		foreach ( string uid in fDic.Keys ) 
		{
			LineUser kf = fDic[uid];
			lormevex.GameUser gu = new lormevex.GameUser();
			gu.userID = uid;
			gu.image_url = kf.image_url;
			gu.nickname = LormevexServer.instance.ConvertAosName(kf.nickname);
			if( lormevex.GAME_DATA.friendDic.ContainsKey(gu.userID) ) {
				lormevex.GAME_DATA.friendDic[gu.userID] = gu;
			} else {
				lormevex.GAME_DATA.friendDic.Add(gu.userID, gu);
			}
		}
	}
	private void updateInvitedFriendList(string[] fArr) {
		if(fArr==null) {
			return;
		}
		
		foreach (string fuid in fArr) {
		}
	}
	public void showCyronexNotice() {
	}
	public void GoMarket()
	{
		PandoraManager.instance.goMarket();
	}
	
	// Share link
	private void onKakaoHandler(string URI, int code) {
		Debug.Log ("networkManager.onKakaoHandler : " + URI +"   code: " + code + "   id : " + temKakaoID);
		if( URI == "sendinvitelinkmessage" && temKakaoID != string.Empty ) {
		}
	}
	
	IEnumerator LoadingToMainSceneProcess()
	{
		yield return new WaitForSeconds(1.0f);
	}
	
	/// <summary>
	/// Does nothing when the list is null; otherwise shows each entry and nulls the list, so each
	/// popup is shown once.
	/// </summary>
	public void CheckPopupFromServer() {
		if (GameData.popupList != null)
		{
			for (int i = 0; i < GameData.popupList.Length; ++i)
			{
				if (!string.IsNullOrEmpty(GameData.popupList[i].text))
				{
					// Turns the literal two-character sequence backslash-n from server text into
					// real line breaks.
					GameData.popupList[i].text = GameData.popupList[i].text.Replace("\\n", "\n");
				}

				bool immediate = false;
				// A popup opens immediately only when its options contain IMM set to "1";
				// otherwise it is queued.
				if (GameData.popupList[i].options != null && GameData.popupList[i].options.ContainsKey("IMM") && GameData.popupList[i].options["IMM"] == "1") {
					immediate = true;
				}

				if( immediate ) {
					PopupManager.instance.OpenPopupNow(GameData.popupList[i], null);
				} else {
					PopupManager.instance.OpenPopup(GameData.popupList[i], null);
				}
			}
			GameData.popupList = null;
		}
	}
	
	public void kakaoLogin() {
	}
	
	public void KakaoLogout()
	{
		StartCoroutine(KakaoLogoutProcess());
	}
	
	IEnumerator KakaoLogoutProcess()
	{
		yield return new WaitForSeconds(1.0f);
	}
	
	public void KakaoUnregister()
	{
		// The loading indicator is turned on here, and the server callbacks hide it when the
		// request finishes or fails.
		UILoadingProgress.SetActive(true);
		LormevexServer.instance.SendUnregister();
	}
	

	
	public void OpenCouponPage()
	{
		
	}
	
	/// <summary>
	/// Returns the input unchanged.
	/// </summary>
	public string ParseMessageText(string src_p)
	{
		string convertedString = src_p;
		
		return convertedString;
		
	}
	
	/// <summary>
	/// Runs PlayerInfo's per-frame logic from this persistent object.
	/// </summary>
	private void Update()
	{
		PlayerInfo.instance.Update();
	}
}
