/*
 * Lists mail in a scrolling grid and lets the player accept all of it at once. OnEnable takes a
 * snapshot of GameData.messagesCount and asks the server for the mail list. The MAIL_LIST and
 * ACCEPT_MAIL messages, subscribed in Start, then drive SetInfo and draw. Receive-all sends an
 * empty mail code, and OnAcceptMail treats that empty code as the batch case: it compares the
 * snapshot with the new count and redraws. Show and Hide use a scale animation with time freezing,
 * and the hide path may open the ticket panel afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using lormevex;

public class UIPnlMessage : UIPnlView
{
	public UIButton btnBack;
	public UIButton btnReceiveAll;
	private PlayerInfo _playerInfo;
	public GameObject pnlEmpty;
	public UILabel lblEmpty;
	public UILabel lblMessage;

    public UIpnlGetMessage pnlGetMessage;
	public UISprite imgTitle;
	bool _usePopup;

    /// <summary>
    /// A snapshot of GameData.messagesCount, taken on enable and again before receive-all;
    /// OnAcceptMail compares it with the new value.
    /// </summary>
    private int messagesCount = 0;

	private int mailListCount = 0;
	public UIScrollView scrollView;
	public BoxGrid listGrid;
	public System.Collections.Generic.List<string> itemDatas = new System.Collections.Generic.List<string> ();
	public System.Collections.Generic.List<object> itemDatas_obj = new System.Collections.Generic.List<object> ();
	
	protected override void Awake()
	{
		base.Awake ();


		UIEventListener.Get(btnBack.gameObject).onClick -= OnClickBack;
		UIEventListener.Get(btnBack.gameObject).onClick += OnClickBack;
		
		UIEventListener.Get(btnReceiveAll.gameObject).onClick -= OnClickReceiveAll;
		UIEventListener.Get(btnReceiveAll.gameObject).onClick += OnClickReceiveAll;



	}
	
	void Start () {
		if(_playerInfo == null){
			_playerInfo  = PlayerInfo.instance; 
		}
		lblMessage.text = TextDatas.GetText (1070028);
		lblEmpty.text = TextDatas.GetText(1000044);
		Messenger.AddListener ("MAIL_LIST", OnMailListUpdate);
		Messenger.AddListener<string> ("ACCEPT_MAIL", OnAcceptMail);

	}

	void OnEnable()
	{
		messagesCount = GameData.messagesCount;

		LormevexServer.instance.SendMailList ();
	}

	void OnMailListUpdate()
	{
		SetInfo ();
		draw (true);
	}

	private void SetInfo()
	{
		pnlEmpty.gameObject.SetActive (false);
		// The button is re-enabled on each call so that it follows the current mail count.
		// pnlEmpty is hidden here, and refreshData shows it again when the list is empty.
		btnReceiveAll.isEnabled = true;

		if (GameData.mailList.Count == 0)
		{
			btnReceiveAll.isEnabled = false;
		}
		imgTitle.MakePixelPerfect ();
	}

	void OnAcceptMail(string mailCode)
	{
        SetInfo ();

        // When the server skips the reward screen, cube and fever mail get a text popup instead.
        if ( LormevexServer.instance._skip_mail_reward )
        {
            if ( mailCode.StartsWith("ITEM_CUBE_") )
            {
                PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(1050067), null);
            }
            else if ( mailCode.StartsWith("FEVER_") )
            {
                PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(1050066), null);
            }
        }

        if (GameData.mailRewards.Count == 0)
        {
            // For example, a snapshot of 5 and a new count of 3 after receive-all shows the popup.
            // A single accepted mail never shows it, because its code is not empty.
            if ( messagesCount > GameData.messagesCount && mailCode == string.Empty )
            {
                PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(1050024), null);
            }

            return;
        }
        
        // A single accepted mail is shown without a redraw; only the batch case rebuilds the grid.
        ShowGetMessage(mailCode);

		if (mailCode == string.Empty) {
			draw (true);
		}
	}
	

	IEnumerator _draw()
	{
		yield return new WaitForSeconds (0.01f);
		draw (true);
	}
	
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show (dataStr, options);
		
		transform.localScale = uiMgr.initScale;
		uiMgr.OnBackScreen();
		gameObject.SetActive(true);
		
		if (!string.IsNullOrEmpty(dataStr) && dataStr.Equals("usePopup")){
			_usePopup = true;
		} else {
			_usePopup = false;
		}
		
		StartCoroutine (ShowAnimation());
		SetInfo ();


	}
	
	IEnumerator ShowAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.5f);
		
		if (SceneManager.instance.state == SCENE_STATE.PLAY){
			Time.timeScale = 0;
		}
	}
	
	public override void Hide()
	{
		base.Hide();
		if (_usePopup){
			if (SceneManager.instance.state == SCENE_STATE.PLAY){
				Time.timeScale = 1;
			}
			PopupManager.instance.OnClosePopup ("back");
			OffPnlView();
		} else {
			StartCoroutine (HideAnimation());
			
		}
		
	}
	
	IEnumerator HideAnimation()
	{
		if (SceneManager.instance.state == SCENE_STATE.PLAY){
			// Time must be unfrozen first, or the scaled-time waits below would never finish.
			Time.timeScale = 1;
		}
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		
		yield return new WaitForSeconds(0.5f);
        // Unlike the popup path, this path also removes the back screen and restores the depth
        // order once the panel is gone.
        uiMgr.OffBackScreen ( false );
        yield return new WaitForSeconds(0.3f );

		gameObject.SetActive (false);

		ReturnDepthOrder ();


		// A pending stage opens the ticket panel with the previous stage, so 21 is passed as "20".
		// Resetting it to 0 keeps the panel from reopening on the next hide.
		if (GameData.episodeOpenStage != 0) {
			UIMgr.instance.ShowPanel(UI_VIEW.TICKET_NEED, (GameData.episodeOpenStage - 1).ToString(), null);
			GameData.episodeOpenStage = 0;
		}
	}
	
    void ShowGetMessage(string mailCode)
    {
        pnlGetMessage.Show(mailCode);
    }

	void Update()
	{
	
	} 
	
	
	void OnClickBack(GameObject go)
	{
		if(!uiMgr.IsTopView(this.viewType)) 
            return;

		SoundManager.instance.Play(Sound.btn_cancel);
		uiMgr.HidePanel(UI_VIEW.MESSAGE);

	}

	void OnClickReceiveAll(GameObject go)
	{
		if(!uiMgr.IsTopView(this.viewType)) 
			return;

		SoundManager.instance.Play(Sound.btn_click);

		if (GameData.mailList.Count == 0)
		{
			return;
		}
        messagesCount = GameData.messagesCount;

        string mailCode = string.Empty;
        // The empty code is the value OnAcceptMail treats as receive-all.
        LormevexServer.instance.SendAcceptMail (mailCode, false);
	}

    protected void refreshData()
    {
        mailListCount = GameData.mailList.Count;
        itemDatas.Clear ();
        // Items follow the key order of GameData.mailList.
        foreach (var data in GameData.mailList.Keys)
        {
            itemDatas.Add (data);
        }
        
        if(itemDatas.Count == 0){
            pnlEmpty.gameObject.SetActive(true);
        }
    }

	public virtual void draw(bool isResetPos_p = true)
	{
		refreshData ();
		itemDatas_obj.Clear ();
		for (int ii = 0; ii < itemDatas.Count; ++ii)
			itemDatas_obj.Add (itemDatas [ii]);
		
		listGrid.setData(scrollView, itemDatas_obj, isResetPos_p);
	}
	
	public virtual void clear(bool isResetPos_p = true)
	{
		itemDatas_obj.Clear ();
		listGrid.setData(scrollView, itemDatas_obj, isResetPos_p);
	}
}
