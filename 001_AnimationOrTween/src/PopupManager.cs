/*
 * Queues popup requests and shows them one at a time, sending each entry by its type string either
 * to a common dialog or to a UI panel. Requests arrive as P_Popup records or as plain strings, are
 * copied into PopupData entries in popupDatas, and only the front entry is displayed. When a popup
 * reports its result through OnClosePopup, the entry's callback runs, a server event may be sent,
 * the entry is removed and the next one opens. Action-type names map to handlers that mostly
 * navigate to a screen and clear the rest of the queue, and a per-day PlayerPrefs list hides
 * chosen image popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run; later copies destroy themselves, so callers reach the one
	/// queue through this field.
	/// </summary>
	public static PopupManager			instance;
	
	/// <summary>
	/// Entry most recently taken from the front by _openPopup; OnClosePopup reads its callback and
	/// onItemBuy reads its actionData.
	/// </summary>
	private PopupData					_nowPopupData;
	
	/// <summary>
	/// Display queue: index 0 is the popup on screen, or about to be, and the rest wait in order.
	/// OpenPopup appends, OpenPopupNow inserts at the front, and OnClosePopup removes.
	/// </summary>
	private List<PopupData>				popupDatas		= new List<PopupData>();
	
	/// <summary>
	/// Maps action-type strings from P_Popup records to close handlers; filled once by
	/// InitActionEvent.
	/// </summary>
	private Dictionary<string, System.Action<string>> 	_dicActionEvent = new Dictionary<string, System.Action<string>>();   
	
    /// <summary>
    /// Popups held by StoreWaitPopupList until OpenWaitPopups queues them; null when nothing is
    /// pending.
    /// </summary>
    private List<P_Popup> waitpopupList;

	void Awake()
	{
		// 싱글톤	
		if(instance == null)
		{
			instance 				= this;   
			            
			// Runs only for the surviving instance, which matters because Dictionary.Add throws on
			// a key already present.
			InitActionEvent();
			
			DontDestroyOnLoad(this);
		}
		else 
		{
			// A second manager removes its whole GameObject, so the first instance and its queue
			// stay in place.
			Destroy(gameObject);
		}	
	}
	
	
    public void StoreWaitPopupList(P_Popup[] popupList){
        // Any earlier pending list is dropped first, so a null or empty array leaves nothing
        // pending instead of keeping old popups.
        this.waitpopupList = null;
        if(popupList != null && popupList.Length > 0){
            this.waitpopupList = new List<P_Popup>(popupList);
            return;
        }
    }
    public void OpenWaitPopups(){
        if (waitpopupList != null && waitpopupList.Count > 0) {

            for (int i = 0; i < waitpopupList.Count; i++){
                if(!string.IsNullOrEmpty(waitpopupList[i].text)){
                    // Turns the two-character sequence backslash-n, as it arrives in the text,
                    // into a real line break, editing the stored record's text in place.
                    waitpopupList[i].text = waitpopupList[i].text.Replace("\\n", "\n");//문자열치환후 팝업전달.
                }
                // Goes through OpenPopup, so if the queue was empty only the first of these shows
                // and the others wait their turn.
                instance.OpenPopup(waitpopupList[i]);

            }
            waitpopupList.Clear();
            // Cleared and nulled so a second call does nothing until StoreWaitPopupList runs
            // again.
            this.waitpopupList = null;
            return;
        }
    }

    /// <summary>
    /// Counts waiting entries as well as the one on screen, so true means at least one popup is
    /// showing or queued.
    /// </summary>
    public	bool		hasOpenPopupDatas()
	{
		if(popupDatas == null || popupDatas.Count == 0)
		{
			return false;
		}
		
		
		return true;
	}
	
	/// <summary>
	/// Queues a P_Popup at the back. Image popups whose URL is hidden for today are dropped here,
	/// before any entry is made or callback registered.
	/// </summary>
	public void OpenPopup(P_Popup popupData, System.Action<string> onClose = null)
	{
        if (popupData.type == "IMG")
        {
            if (this.IsDontShowPopup(popupData.image))
            {
                return;
            }
        }

		PopupData p = new PopupData();
		p.type 				= popupData.type;
		p.buttonType 		= popupData.buttonType;
		p.image 			= popupData.image;
		p.text 				= popupData.text;	
		p.options 			= popupData.options;
		p.actionType 		= popupData.actionType; 
		
		// With an action type, the handler from _dicActionEvent replaces onClose, which is then
		// ignored. An action type with no handler leaves no callback at all, and actionData is
		// kept only in this branch.
		if(popupData.actionType == null || popupData.actionType == "NONE")
		{
			p.OnClosePopup 	= onClose;
		}
		else 
		{
			p.OnClosePopup 	= this.GetActionString(popupData.actionType);
			p.actionData 	= popupData.actionData;
		}
		
		p.eventId 			= popupData.eventId;
		p.eventVal 			= popupData.eventVal; 
		
		instance.popupDatas.Add(p);
		
		// Count 1 means the queue was empty, so nothing is showing and this entry opens now;
		// otherwise it opens when the ones ahead of it close. E.g. two calls in a row: the first
		// opens, the second waits for OnClosePopup.
		if(instance.popupDatas.Count == 1)
		{
			instance._openPopup();	
		}
	}	
	
	
	/// <summary>
	/// Same copying as OpenPopup but without the image hide check; the entry jumps to the front and
	/// opens at once.
	/// </summary>
	public void OpenPopupNow(P_Popup popupData, System.Action<string> onClose = null)
	{
		PopupData p = new PopupData();
		p.type 				= popupData.type;
		p.buttonType 		= popupData.buttonType;
		p.image 			= popupData.image;
		p.text 				= popupData.text;	
		p.options 			= popupData.options;
		p.actionType 		= popupData.actionType; 
		
		if(popupData.actionType == null || popupData.actionType == "NONE")
		{
			p.OnClosePopup 	= onClose;
		}
		else 
		{
			p.OnClosePopup 	= this.GetActionString(popupData.actionType);
			p.actionData 	= popupData.actionData;
		}
		
		p.eventId 			= popupData.eventId;
		p.eventVal 			= popupData.eventVal;
				
		instance.popupDatas.Insert(0, p);
		
		// The entry that was at the front stays in popupDatas behind this one, still flagged
		// opened, so when this one closes, _openPopup makes it current again but does not display
		// it a second time.
		instance._openPopup();	
	}
	
	
	/// <summary>
	/// Plain-text overload with no data string; it forwards an empty dataStr.
	/// </summary>
	public void OpenPopup(string type, string buttonType, string title, string text, System.Action<string> onClose = null)
	{
		string dataStr = string.Empty;
		OpenPopup(type, buttonType, title, text, dataStr, onClose);
	}
    
	
	/// <summary>
	/// String-based request: the caller's onClose is always the callback, since no action-type
	/// lookup happens on this path.
	/// </summary>
	public void OpenPopup(string type, string buttonType, string title, string text, string dataStr, System.Action<string> onClose)
	{
		PopupData p = new PopupData();
		p.type 				= type;
		p.buttonType 		= buttonType;
		p.title 			= title;
		p.text 				= text;	
		p.dataStr 			= dataStr;
		p.OnClosePopup 		= onClose;
		
		instance.popupDatas.Add(p);
		
		if(instance.popupDatas.Count == 1)
		{
			instance._openPopup();	
		}
	}
	
	
	/// <summary>
	/// Front-of-queue form of the string overload; the displaced entry is handled as described for
	/// OpenPopupNow above.
	/// </summary>
	public void OpenPopupNow(string type, string buttonType, string title, string text, string dataStr, System.Action<string> onClose)
	{
		PopupData p = new PopupData();
		p.type 				= type;
		p.buttonType 		= buttonType;
		p.title 			= title;
		p.text 				= text;	
		p.dataStr 			= dataStr;
		p.OnClosePopup 		= onClose;
		
		instance.popupDatas.Insert(0,p);

        instance._openPopup();	
	}

	/// <summary>
	/// Checks every queued entry, not just the one shown, for an exact type match.
	/// </summary>
	public bool IsPopupOpen(string popupType){
		
		for(int i = 0;i<popupDatas.Count;i++){
			if(popupDatas[i].type == popupType.ToString()){
				return true;
			}
			
		}
		
		return false;
	}
	
	/// <summary>
	/// Shows the front entry. The opened flag means an entry is displayed at most once, however
	/// often this runs.
	/// </summary>
	private void _openPopup()
	{	
		if(popupDatas.Count > 0)
		{
			_nowPopupData 		= popupDatas[0];
			
			if(_nowPopupData.opened == true)
			{				
				return;
			}
			
			_nowPopupData.opened = true;
 
			// Text popups pick the dialog from buttonType: "OK" also passes dataStr and options,
			// "YesNo" passes only title and text, and anything else gets a common popup.
			if(_nowPopupData.type == "Normal" || _nowPopupData.type == "TXT")
			{
				if(_nowPopupData.buttonType == "OK")
				{
					UIpnlCommonPopup.ShowOkPopup(_nowPopupData.title, _nowPopupData.text, _nowPopupData.dataStr, _nowPopupData.options);	
				}
				else if(_nowPopupData.buttonType == "YesNo")
				{
					UIpnlCommonPopup.ShowYesNoPopup(_nowPopupData.title, _nowPopupData.text);
				}
				else 
				{
					UIpnlCommonPopup.ShowCommonPopup(_nowPopupData.title, _nowPopupData.text);			
				}
			}
			else if(_nowPopupData.type == "IMG")
			{
                // Image popups get their URL, button type and action type through an options
                // dictionary instead of dataStr.
                Dictionary<string, string> dicOptions = new Dictionary<string, string>();
                dicOptions.Add("URL", _nowPopupData.image);
                dicOptions.Add("ButtonType", _nowPopupData.buttonType);
                dicOptions.Add("ActionType", _nowPopupData.actionType);
                UIMgr.instance.ShowPanel(UI_VIEW.IMG_NOTICE_POPUP, null, dicOptions);
			}
            else if(_nowPopupData.type == "INVITE")
            {
                // The social panels are opened with "usePopup" as their data string and no
                // options.
                UIMgr.instance.ShowPanel(UI_VIEW.FRIEND, "usePopup", null);
            }
            else if(_nowPopupData.type == "SEND_LIFE")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.HEART, "usePopup", null);
            }
            else if(_nowPopupData.type == "MAILBOX")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.MESSAGE, "usePopup", null);
            }
            else if(_nowPopupData.type == "ItemInfo")
            {
                // The panels from here on receive the entry's dataStr and options unchanged.
                UIMgr.instance.ShowPanel(UI_VIEW.POPUP_ITEM_INFO, _nowPopupData.dataStr, _nowPopupData.options);
            }
            else if(_nowPopupData.type == "CHAR_GET")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.POPUP_CHAR_GET, _nowPopupData.dataStr, _nowPopupData.options);
            }
            else if(_nowPopupData.type == "EpisodeClear")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.POPUP_EPISODE_CLEAR, _nowPopupData.dataStr, _nowPopupData.options);
            }
            else if(_nowPopupData.type == "ItemSale")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.POPUP_ITEM_SALE, _nowPopupData.dataStr, _nowPopupData.options);
            }
            else if(_nowPopupData.type == "CoinInfo")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.POPUP_COIN_INFO, _nowPopupData.dataStr, _nowPopupData.options);
            }
            else if(_nowPopupData.type == "LangSetting")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.POPUP_LANG_SETTING, null, null);
            }
			else if(_nowPopupData.type == "SendMessage")
			{
				UIMgr.instance.ShowPanel(UI_VIEW.POPUP_SEND_MESSAGE, _nowPopupData.dataStr, _nowPopupData.options);
			}
            else if(_nowPopupData.type == "TicketNeed")
            {
                UIMgr.instance.ShowPanel(UI_VIEW.TICKET_NEED, _nowPopupData.dataStr, _nowPopupData.options);
            }
			else
			{
				// Unknown types fall back to the common text popup, so a misspelled type still
				// shows its title and text.
				UIpnlCommonPopup.ShowCommonPopup(_nowPopupData.title, _nowPopupData.text);
			}
			
		}
		
	}
	
	
	/// <summary>
	/// Handles a popup's result: runs the current entry's callback, maybe reports a server event,
	/// removes the entry and shows the next one. With an empty queue it returns before any callback
	/// runs.
	/// </summary>
	public void OnClosePopup(string result)
	{
		Debug.Log("OnClosePopup ");

		if(popupDatas == null || popupDatas.Count == 0)
		{
			return;
		}
        
		// Taken before the callback so the event check below still refers to this entry even after
		// a handler has cleared the list.
		PopupData p = popupDatas[0];
					
		
		
		System.Action<string> func = _nowPopupData.OnClosePopup;
		
		if (func != null)
		{
			func(result);
		}
		
		// 이벤트처리
		if(IsSendEvent(p, result))
		{   
            LormevexServer.instance.SendEvent(p.eventId, p.eventVal, null);
		}

		// Removal happens after the callback, which may clear the queue (the shop, gacha, invite,
		// send-heart and mailbox actions do), so p itself is taken off, and only while still queued.
		popupDatas.Remove(p);
		
		if(popupDatas.Count > 0)
		{
			// The next entry was already waiting, and this shows it. E.g. with queue [A, B],
			// closing A removes it and B opens.
			_openPopup();
		}
	}
	
	
	
	/// <summary>
	/// An event is sent only when all three hold: result "yes" or "ok", an action type other than
	/// "NONE", and a non-empty eventId. Any other result, such as a cancel, never sends.
	/// </summary>
	private bool IsSendEvent(PopupData popupData, string result)
	{ 
        if(!(result.Equals("yes") || result.Equals("ok")))
		{
			return false;
		}

	    if(popupData.actionType == null || popupData.actionType == "NONE")
		{
			return false;
		}
		
        if(string.IsNullOrEmpty(popupData.eventId))
        {
            return false;
        }
        
		return true;
	}
	
	
	/// <summary>
	/// Drops every entry, including the one on screen, without running callbacks or closing any
	/// panel.
	/// </summary>
	public void ClearPopupData()
	{
		popupDatas.Clear();
	}
	
	
	/// <summary>
	/// Returns null for unknown names; callers pass the action type here, not the action data.
	/// </summary>
	public System.Action<string> GetActionString(string actionData)
	{
		if(_dicActionEvent.ContainsKey(actionData))
		{
			return _dicActionEvent[actionData];
		}
		else 
		{
			return null;
		}	
	}
	
	
	private void InitActionEvent()
	{
		_dicActionEvent.Add("S_RUBY",onShopRuby);
		
		_dicActionEvent.Add("S_COIN",onShopCoin);

		_dicActionEvent.Add("S_HEART", onShopHeart);

		_dicActionEvent.Add("G_MAIN", onGachaMain);

		_dicActionEvent.Add("G_FRIEND", onGachaFriend);

		_dicActionEvent.Add("G_NORMAL", onGachaNormal);

		_dicActionEvent.Add("G_PREMIUM", onGachaPremium);

		_dicActionEvent.Add("INVITE", onInvite);

		_dicActionEvent.Add("SEND_LIFE", onSendLife);
        
        _dicActionEvent.Add("MAILBOX", onMailBox);

        _dicActionEvent.Add("ITEM_BUY", onItemBuy);

        _dicActionEvent.Add("LINEMESSAGE_RESULT_SCOREBOAST", onLineMessageScoreBoast);

        _dicActionEvent.Add("TIMELINE_RESULT_RECORD", onResultTimeLineRecord);

        _dicActionEvent.Add("TIMELINE_EPISODE_CLEAR", onTimelineEpisodeClear);

        // image click
        _dicActionEvent.Add("LINK", onLink);
	}
	
	/// <summary>
	/// The shop, gacha, invite, send-life and mailbox handlers share one shape. On "ok" or "yes"
	/// they open the target at once if already in the stage-select state; otherwise they reset play
	/// results, switch state and register the opener to run after arrival. They then clear the
	/// queue, so OnClosePopup finds it empty and opens nothing over the new screen.
	/// </summary>
	public void onShopRuby(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoShopRuby();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoShopRuby);
			}

			popupDatas.Clear();
		}	
	}
	
	public void onShopCoin(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoShopCoin();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoShopCoin);
			}

			popupDatas.Clear();
		}	
		
	}

	public void onShopHeart(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoShopHerat();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoShopHerat);
			}

			popupDatas.Clear();
		}
	}

	public void onGachaMain(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoGachaMain();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoGachaMain);
			}

			popupDatas.Clear();
		}
	}

	public void onGachaNormal(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoGachaNormal();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoGachaNormal);
			}

			popupDatas.Clear();
		}
	}

	public void onGachaPremium(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoGachaPremium();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoGachaPremium);
			}

			popupDatas.Clear();
		}
	}

	public void onGachaFriend(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoGachaFriend();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoGachaFriend);
			}

			popupDatas.Clear();
		}
	}

	public void onInvite(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoInvite();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoInvite);
			}

			popupDatas.Clear();
		}
	}

	public void onSendLife(string result)
	{
		if(result.Equals("ok") || result.Equals("yes"))
		{
			if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				GoSendLife();
			}
			else
			{
				PlayResultData.ResetEvent();
				
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				
				SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoSendLife);
			}

			popupDatas.Clear();
		}
	}
    
    public void onMailBox(string result)
    {
        if(result.Equals("ok") || result.Equals("yes"))
        {
            if (SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
            {
                GoMailBox();
            }
            else
            {
                PlayResultData.ResetEvent();
                
                SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
                
                SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, GoMailBox);
            }

            popupDatas.Clear();
        }
    }
    
    /// <summary>
    /// Queues a follow-up "ItemSale" YesNo popup with this popup's actionData. The closing entry is
    /// still in the list, so Count becomes 2 and the new popup opens only after OnClosePopup
    /// removes the current one.
    /// </summary>
    public void onItemBuy(string result)
    {
        if(result.Equals("ok") || result.Equals("yes"))
        {
            string dataStr = _nowPopupData.actionData;
            instance.OpenPopup("ItemSale", "YesNo", string.Empty, string.Empty, dataStr, null);
        }
    }

    /// <summary>
    /// Hides the game result panel on any result, including a cancel.
    /// </summary>
    public void onLineMessageScoreBoast(string result)
    {
        UIMgr.instance.HidePanel(UI_VIEW.GAME_RESULT_INFO);
    }

    public void onResultTimeLineRecord(string result)
    {
        UIMgr.instance.HidePanel(UI_VIEW.GAME_RESULT_INFO);
    }

    public void onTimelineEpisodeClear(string result)
    {
        // When currStage equals 90 the all-clear panel opens; any other stage hands control back
        // to StageManager.
        if(PlayerInfo.instance.currStage == 90)
        {
            UIMgr.instance.ShowPanel(UI_VIEW.POPUP_EPISODE_CLEAR_ALL, null, null);
        }
        else
        {
            StageManager.instacne.OnCloseEpisodeClearPopup();
        }
    }

    public void onLink(string result)
    {
        if(result.Equals("ok") || result.Equals("yes"))
        {
            // Reads the URL from the front entry, which is the one closing, because OnClosePopup
            // removes it only after this callback returns.
            string linkURL = popupDatas[0].actionData;
            Application.OpenURL(linkURL);
        }
    }

	/// <summary>
	/// The shop panel is shown before its view is looked up and cast, and the tab toggle then
	/// selects the section.
	/// </summary>
	private void GoShopRuby()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.SHOP, null, null);
		
		UIPnlShop shop = (UIPnlShop)UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
		shop.tabRuby.value 	= true;
	}
	
	private void GoShopCoin()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.SHOP, null, null);
		
		UIPnlShop shop = (UIPnlShop)UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
		shop.tabGold.value 	= true;
	}
	
	private void GoShopHerat()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.SHOP, null, null);

		UIPnlShop shop = (UIPnlShop)UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
		shop.tabHeart.value = true;
	}

	private void GoGachaMain()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.GACHA_MAIN, null, null);
	}

	/// <summary>
	/// The gacha openers show the main gacha screen and then, except GoGachaMain, a gacha panel
	/// with a fixed id string.
	/// </summary>
	private void GoGachaNormal()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.GACHA_MAIN, null, null);

        UIMgr.instance.ShowPanel(UI_VIEW.GACHA, "R_Normal_01");
	}

	private void GoGachaPremium()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.GACHA_MAIN, null, null);

        UIMgr.instance.ShowPanel(UI_VIEW.GACHA, "R_Premium_01");
	}

	private void GoGachaFriend()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.GACHA_MAIN, null, null);

        UIMgr.instance.ShowPanel(UI_VIEW.GACHA, "R_Friend_01");
	}

	private void GoInvite()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.FRIEND, null, null);
	}
	
	private void GoSendLife()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.HEART, null, null);
	}
	
	private void GoMailBox()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.MESSAGE, null, null);
	}
	
	
	
	#region DontShowPopup
    
    /// <summary>
    /// 오늘만 이제 그만보기 하는 팝업제거용
    /// </summary>
    public void ClearDontShowPopup()
    {
        // Deletes the hidden-image lists kept under every other day-of-month key "1" to "31", so
        // only today's list survives. E.g. on the 5th, keys "1" to "4" and "6" to "31" are
        // removed.
        int nday = System.DateTime.Now.Day;
        for (int day = 1; day <= 31; day++){
           
            if (day != nday){
                PlayerPrefs.DeleteKey(day.ToString());
            }
        }
    }
    /// <summary>
    /// hide
    /// </summary>
    /// <param name="imgurl"></param>
    public   void  AddDontShowPopup(string imgurl)
    {
        // Lists are keyed by day of month only, and each URL is appended after a "|". E.g. hiding
        // "a.png" and then "b.png" on the 5th stores "|a.png|b.png" under key "5".
        string key = System.DateTime.Now.Day.ToString();
        string imgValues = PlayerPrefs.GetString(key, string.Empty);

        imgValues = imgValues.Insert(imgValues.Length, "|"+imgurl);
        Debug.Log("img urls :"+imgValues);

        PlayerPrefs.SetString (key, imgValues);
    }

    /// <summary>
    /// is today time hide popup
    /// </summary>
    /// <param name="imgurl"></param>
    /// <returns></returns>
    private  bool IsDontShowPopup(string imgurl)
    {   
        // Reads today's list only, so a URL hidden on another day shows again unless it is added
        // again today.
        string key = System.DateTime.Now.Day.ToString();
        string imgValues = PlayerPrefs.GetString(key, string.Empty);
        Debug.Log("img urls :" + imgValues);
        if (string.IsNullOrEmpty(imgValues))
        {
            return false;
        }

        // Splitting on "|" yields one piece per stored URL, and a piece must equal imgurl exactly
        // to count.
        string []imgvalue = imgValues.Split('|');
        for (int i = 0; i < imgvalue.Length; i++)
        {
            Debug.Log("imgValues  :"+ i.ToString() +" "+imgvalue[i]);
            if (imgvalue[i].Equals(imgurl))
            {
                return true;
            }
        }

        return false;
    }


	#endregion
	
	
	void Start()
	{
	}
	
	void Update()
	{

	}
}
