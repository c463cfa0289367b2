/*
 * Shows another player's profile card and lets the local player send that player a heart. Show
 * splits its data string into a user id and stage info, looks the user up in GameData and fills
 * the card through SetInfos while a scale tween plays. Sending hides this panel and queues a
 * SendMessage popup through PopupManager. Its close result comes back to SendMessageNow, which on
 * "yes" disables the button and asks the server to send the mail.
 */
using UnityEngine;

using System;

using System.Collections;

using System.Collections.Generic;

public class PopupSendHeart : UIPnlView
{
	public UIButton				btnBack;
	public UIButton				btnSendHeart;
	
	public UISprite				imgSendHeart;
	
	public UISprite[]			imgCharHeads 	= new UISprite[4];
	
	public UILabel				lblNickname;
	public UILabel				lblStar;
	public UILabel				lblStage;
	public PhotoDownLoader		photoFace;
	
	private lormevex.GameUser 		gameUser;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Removing before adding keeps a single subscription per button even if the handler was
		// already attached.
		UIEventListener.Get (btnBack.gameObject			).onClick -= OnClickBack;
		UIEventListener.Get (btnBack.gameObject			).onClick += OnClickBack;
		
		UIEventListener.Get (btnSendHeart.gameObject	).onClick -= OnClickSendHeart;
		UIEventListener.Get (btnSendHeart.gameObject	).onClick += OnClickSendHeart;
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	#region IUIView members

	private string stageInfo;

	public override	void Show(string dataStr, Dictionary<string, string> options = null)
	{
		base.Show (dataStr, options);
		
		transform.localScale 	= uiMgr.initScale;

		uiMgr.OnBackScreen();

		gameObject.SetActive(true);
		
		StartCoroutine(ShowAnimation());

		// dataStr must hold at least two "|"-separated parts. E.g. "u1|12" gives user "u1" and
		// stage info "12"; without a "|", reading split[1] throws.
		string[] split = dataStr.Split('|'); 
		string userId = split[0];
		stageInfo = split [1];
		gameUser 		= GameData.getGameUser(userId);
		
		SetInfos();
	}
	
	private IEnumerator ShowAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.5f);
	}
	
	public override	void Hide()
	{
		base.Hide();
		
		StartCoroutine(HideAnimation());
	}
	
	/// <summary>
	/// Deactivation waits for the 0.5 s shrink tween, so the panel stays visible while it scales
	/// down.
	/// </summary>
	private IEnumerator HideAnimation()
	{
		iTween.ScaleTo (gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		
		yield return new WaitForSeconds(0.5f);
		
		uiMgr.OffBackScreen(false);
		
		gameObject.SetActive(false);
	}

	public void	SetInfos()
	{
		if (gameUser == null)
		{
			return;
		}
		
        lblStar.text 		= string.Format("[FF3322]{0}[c48c86]/{1}", gameUser.stageStar, 270);

		lblStage.text = gameUser.stageNumber.ToString();
		
		photoFace.init(string.Empty, 4);

		if (!string.IsNullOrEmpty(gameUser.image_url))
		{
			photoFace.init(gameUser.image_url, 105);
			
			photoFace.down(gameUser.image_url);
		}
		
		lblNickname.text 	= Util.GetShortName(gameUser.nickname, 18);
		
		// All heads are hidden first so slots filled for a previously shown user don't stay
		// visible.
		for(int i = 0; i < imgCharHeads.Length; i ++)
		{
			imgCharHeads[i].gameObject.SetActive(false);
		}
		
		// Entry i fills head slot i, so the list may hold at most as many entries as imgCharHeads
		// has slots. Each entry is "type_grade", e.g. "X_3" gives grade 3.
		for(int i = 0; i < gameUser.equipCharacters.Count; i ++)
		{
			string charInfo = gameUser.equipCharacters[i];
			
			if(string.IsNullOrEmpty(charInfo))
			{
				continue;
			}
			imgCharHeads[i].gameObject.SetActive(true);
			
			string[] charArray = charInfo.Split('_');
			
			int charTypeId 	= CharacterDefine.GetCharacterTypeId(charArray[0]);
			
			int charGrade 	= int.Parse(charArray[1]);
			
			imgCharHeads[i].spriteName = CharacterDefine.IconHeadImage(charTypeId, charGrade);
		}
		
		// The button starts dimmed and disabled. It is enabled only for a friend (socialFlag 1)
		// other than the local user whose send-heart time is zero or less.
		imgSendHeart.spriteName = "btn_send_heart_d";
			
		btnSendHeart.isEnabled 	= false;
		
		// 내정보 또는 친구가 아닐 경우는 보내기 불가
		if (gameUser.userID == GameData.localUser.userID || gameUser.socialFlag != 1)
		{
			btnSendHeart.isEnabled = false;
			
			return;
		}
		
		int sendHeartTime = GameData.GetSendHeartTime(gameUser.userID);
		
		if (sendHeartTime <= 0)
		{
			btnSendHeart.isEnabled = true;
			
			imgSendHeart.spriteName = "btn_send_heart";
		}
	}
	
	#endregion
	
	void OnEnable()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public void OnClickBack(GameObject go)
	{
		if(!uiMgr.IsTopView(viewType))
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_cancel);
		
		uiMgr.HidePanel(viewType);
	}
	
	public void OnClickSendHeart(GameObject go)
	{
		if(!uiMgr.IsTopView(viewType))
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_click);
		
		// The panel hides before the confirmation popup is queued, and gameUser is checked
		// afterwards, so a null user just closes the panel.
		uiMgr.HidePanel(viewType);
		
		if (gameUser == null)
		{
			return;
		}
		// E.g. user "u1" gives "u1|SendHeart" as the SendMessage panel's data string.
		string dataStr = gameUser.userID + "|" + SendMessageType.SendHeart;
		PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, dataStr, SendMessageNow);

		
	}

	private void SendMessageNow(string btnResult)
	{
		// Only "yes" sends. The button is dimmed at once so it cannot be pressed again while this
		// card is shown.
		if(btnResult == "yes")
		{
			imgSendHeart.spriteName = "btn_send_heart_d";
			
			btnSendHeart.isEnabled 	= false;
			LormevexServer.instance.SendSendMail(gameUser.userID, 0);
		}
	}
}
