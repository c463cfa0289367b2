/*
 * A popup that asks the user to confirm a social message to another user, such as an invite, a
 * heart, a ticket or a boast. Show parses dataStr, looks up the user in GameData, scales the panel
 * in and fills the title, message, reward, avatar and nickname. The Back, Yes and No buttons hide
 * the panel and pass a result string to PopupManager. Hide scales the panel out, then releases the
 * back screen and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupSendMessage : UIPnlView
{
	public UIButton       btnBack;
	public UIButton       btnYes;
	public UIButton       btnNo;

	public UILabel        lblNickname;
	public UILabel	      lblTitle;
	public UILabel	      lblMessage;
	public UILabel	      lblReward;
	public PhotoDownLoader photoFace;
	
	private lormevex.GameUser          gameUser;
	private string stageInfo;
	
	private string sendMessageType = string.Empty;

	protected override void Awake ()
	{
		base.Awake();
		
		// Removing each handler before adding it keeps it registered only once, even if Awake runs
		// again on the same listener.
		UIEventListener.Get(btnBack.gameObject).onClick -= OnClickBack;
		UIEventListener.Get(btnBack.gameObject).onClick += OnClickBack;

		UIEventListener.Get(btnYes.gameObject).onClick -= OnClickYes;
		UIEventListener.Get(btnYes.gameObject).onClick += OnClickYes;

		UIEventListener.Get(btnNo.gameObject).onClick -= OnClickNo;
		UIEventListener.Get(btnNo.gameObject).onClick += OnClickNo;
	}
	// Use this for initialization
	void Start () 
	{
		
	}

	public override void Show(string dataStr, Dictionary<string, string> options) 
	{
		base.Show(dataStr, options);

		// Scale starts at initScale so that ShowAnimation can tween it to normalScale over 0.5 s
		// with easeOutBack.
		transform.localScale = uiMgr.initScale;
		uiMgr.OnBackScreen();
		
		gameObject.SetActive(true);
		
		StartCoroutine(ShowAnimation());


		// dataStr must hold "userID|type": "42|x" gives userID "42" and type "x"; a string with no
		// '|' throws at index 1.
		string[] dataOption1 = dataStr.Split(new char[]{'|'});
		
		string userID = dataOption1[0];
		sendMessageType = dataOption1[1];
		
		// gameUser can be null, and SetInfos then sets only the texts.
		gameUser = GameData.getGameUser(userID);
		
		SetInfos();
	}
	
	private IEnumerator ShowAnimation() 
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.5f);
	}

	public override void Hide() 
	{
		base.Hide();

		StartCoroutine(HideAnimation());
	}

	private IEnumerator HideAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		
		// Waiting the same 0.5 s as the tween lets the shrink finish before the back screen is
		// turned off and the object deactivated.
		yield return new WaitForSeconds(0.5f);

		uiMgr.OffBackScreen(false);

		gameObject.SetActive(false);	
	}
	
	public void SetInfos()
	{
		SetText();
		
		
		if(gameUser == null)
			return;
		
		// The photo is first initialised with an empty URL, then given the user's URL and
		// downloaded only if one exists.
		photoFace.init(string.Empty, 4f);
		if(!string.IsNullOrEmpty(gameUser.image_url))
		{
			photoFace.init(gameUser.image_url, 74f);			
			photoFace.down(gameUser.image_url);
		}
		
		lblNickname.text = Util.GetShortName(gameUser.nickname, 18);
	}
	
	
	/// <summary>
	/// Sets the title through TextDatas.GetText and the message and reward from GameData.textDatas,
	/// by type. A missing key leaves that label's old text. An unmatched type leaves all three
	/// labels as they were. SendHeart and RequestHeartAccept share texts, and so do BoastScore and
	/// BoastStage.
	/// </summary>
	private void SetText()
	{
		if(sendMessageType == SendMessageType.InviteFriend)
		{
			lblTitle.text = TextDatas.GetText(1050002);
			if(GameData.textDatas.ContainsKey("1100024")) lblMessage.text = GameData.textDatas["1100024"];

			if(GameData.textDatas.ContainsKey("1100051")) 
				lblReward.text = GameData.textDatas["1100051"];

				
		}
		else if(sendMessageType == SendMessageType.SendHeart)
		{
			lblTitle.text = TextDatas.GetText(1050000);
			if(GameData.textDatas.ContainsKey("1100022")) lblMessage.text = GameData.textDatas["1100022"];

			if(GameData.textDatas.ContainsKey("1100031")) 
				lblReward.text = GameData.textDatas["1100031"];
		}
		else if(sendMessageType == SendMessageType.RequestHeart)
		{
			lblTitle.text = TextDatas.GetText(1050050);
			if(GameData.textDatas.ContainsKey("1100045")) lblMessage.text = GameData.textDatas["1100045"];
			lblReward.text = string.Empty;
		}
		else if(sendMessageType == SendMessageType.RequestHeartAccept)
		{
			lblTitle.text = TextDatas.GetText(1050000);
			if(GameData.textDatas.ContainsKey("1100022")) lblMessage.text = GameData.textDatas["1100022"];

			if(GameData.textDatas.ContainsKey("1100031")) 
				lblReward.text = GameData.textDatas["1100031"];
		}
		else if(sendMessageType == SendMessageType.RequestTicket)
		{
			lblTitle.text = TextDatas.GetText(1050050);
			if(GameData.textDatas.ContainsKey("1100053")) lblMessage.text = GameData.textDatas["1100053"];
			lblReward.text = string.Empty;
		}
		else if(sendMessageType == SendMessageType.BoastScore)
		{
			lblTitle.text = TextDatas.GetText(1050105);
			
			if(GameData.textDatas.ContainsKey("1100047")) lblMessage.text = GameData.textDatas["1100047"];
			
			if(GameData.textDatas.ContainsKey("1100049")) 
				lblReward.text = GameData.textDatas["1100049"];
		}
		else if(sendMessageType == SendMessageType.BoastStage)
		{
			lblTitle.text = TextDatas.GetText(1050105);
			
			if(GameData.textDatas.ContainsKey("1100047")) lblMessage.text = GameData.textDatas["1100047"];
			
			if(GameData.textDatas.ContainsKey("1100049")) 
				lblReward.text = GameData.textDatas["1100049"];
		}
		else if(sendMessageType == SendMessageType.RequestTicketAccept)
		{
			lblTitle.text = TextDatas.GetText(1050106);
			if(GameData.textDatas.ContainsKey("1100023")) lblMessage.text = GameData.textDatas["1100023"];

			if(GameData.textDatas.ContainsKey("1100033")) 
				lblReward.text = GameData.textDatas["1100033"];
		}
		
		// The message sits at y -13 below a reward line and moves to -40 when the reward is null
		// or empty, as after RequestHeart or RequestTicket clear it.
		lblMessage.transform.localPosition = new Vector3(0, -13, 0);
		if(string.IsNullOrEmpty(lblReward.text))
		{			
			lblMessage.transform.localPosition = new Vector3(0, -40, 0);
		}
	}

	void OnEnable() 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	public void OnClickBack(GameObject go)
	{
		// A click counts only when this panel is the top view, so a popup under another view
		// ignores it.
		if (!uiMgr.IsTopView(viewType))
			return;
		
		SoundManager.instance.Play(Sound.btn_cancel);

		uiMgr.HidePanel(viewType);
		// PopupManager gets an empty string for Back, "yes" for Yes and "no" for No.
		PopupManager.instance.OnClosePopup(string.Empty);
	}

	public void OnClickYes(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;
		
		SoundManager.instance.Play(Sound.btn_click);

		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("yes");
	}

	public void OnClickNo(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;
		
		SoundManager.instance.Play(Sound.btn_click);
		
		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("no");
	}
}
