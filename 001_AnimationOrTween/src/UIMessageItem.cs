/*
 * A list-grid row that shows one mail entry, looked up by its code in GameData.mailList, and lets
 * the player accept it. setData caches the mail and the user named in its "SENDER" option, then
 * SetItemInfo hides the optional widgets, shows the icon, count or sender photo for the mail's
 * type, and hides the accept button when the amount is zero. Clicking OK either blocks a heart
 * reward when hearts are full, opens a SendMessage popup for heart or ticket requests whose answer
 * goes to AcceptMailNow, or accepts at once. An "ACCEPT_MAIL" message for the same code re-runs
 * SetItemInfo.
 */
using System;
using UnityEngine;

public class UIMessageItem : UIListGridItemBase
{
	public UILabel lblDesc;

	public UILabel lblCount;

	public UILabel lblLeftTime;

	public PhotoDownLoader photoFace;

	public GameObject pnlCount;

	public UIImageButton btnOk;

	public UISprite imgBtnOk;

	public UISprite imgIcon;

	public UISprite imgSmallIcon;

	public GameObject pnlStageNumber;

	public UILabel lblStageNumber;

	private P_Mail itemData;

	private string mailCode;

	private lormevex.GameUser senderUser;

	/// <summary>
	/// Starts at -1 so the first SetLeftTime call formats the label, unless expiredTime is itself
	/// -1.
	/// </summary>
	private int lastLeftTime = -1;

	public override void setData(object obj)
	{
		mailCode = (string)obj;
		// Cleared so a row given a new mail code keeps no sender from the previous mail.
		senderUser = null;
		itemData = GameData.mailList[mailCode];
		if ((itemData.options != null) && itemData.options.ContainsKey("SENDER"))
		{
			string userID = itemData.options["SENDER"];
			senderUser = GameData.getGameUser(userID);
		}
		SetItemInfo();
	}

	private void OnAcceptMail(string mailCode_p)
	{
		if (mailCode == mailCode_p)
		{
			SetItemInfo();
		}
	}

	private string GetTextMessage()
	{
		string strText = itemData.text;
		string str2 = string.Empty;
		// The placeholder is replaced only when a sender was found; otherwise "{friend}" stays in
		// the text.
		if (strText.Contains("{friend}") && (senderUser != null))
		{
			str2 = Util.GetShortName(senderUser.nickname, 0x12);
			strText = strText.Replace("{friend}", str2);
		}
		return strText;
	}

	private void SetItemInfo()
	{
		lblDesc.text = GetTextMessage();
		// Every optional widget is hidden first so only the branch for this mail's type turns its
		// own widgets back on.
		pnlStageNumber.SetActive(false);
		photoFace.gameObject.SetActive(false);
		imgIcon.gameObject.SetActive(false);
		imgSmallIcon.gameObject.SetActive(false);
		pnlCount.gameObject.SetActive(false);
		pnlCount.gameObject.SetActive(false);
		MailType type = (MailType)itemData.type;
		if (type == MailType.ItemReceive)
		{
			imgIcon.gameObject.SetActive(true);
			pnlCount.gameObject.SetActive(false);
			imgIcon.spriteName = "Photo_frame_system";
		}
		else if (type == MailType.CubeReceive)
		{
			imgIcon.gameObject.SetActive(true);
			pnlCount.gameObject.SetActive(true);
			// Amounts of 100 (0x64) or more show "MAX", so 150 shows "MAX" and 42 shows "42".
			if (itemData.amount >= 0x64)
			{
				lblCount.text = "MAX";
			}
			else
			{
				lblCount.text = itemData.amount.ToString();
			}
		}
		else
		{
			photoFace.gameObject.SetActive(true);
			// Reset to an empty image before the sender's photo is loaded, so a mail without a
			// sender shows no previous face.
			photoFace.init(string.Empty, 4f);
			if (senderUser != null)
			{
				if (!string.IsNullOrEmpty(senderUser.image_url))
				{
					photoFace.init(senderUser.image_url + "/small", 76f);
				}
				pnlStageNumber.SetActive(true);
				lblStageNumber.text = senderUser.stageNumber.ToString();
			}
			imgSmallIcon.gameObject.SetActive(true);
			// The small icon is looked up by the enum member's name, so a HeartRequest mail asks
			// ImageNameData for "HeartRequest".
			string str = Enum.GetName(typeof(MailType), type);
			imgSmallIcon.spriteName = ImageNameData.GetImage(str);
		}
		btnOk.isEnabled = true;
		lblLeftTime.gameObject.SetActive(true);
		imgBtnOk.gameObject.SetActive(true);
		// An amount of zero leaves nothing to accept, so the button and timer are hidden.
		if (itemData.amount == 0)
		{
			btnOk.isEnabled = false;
			lblLeftTime.gameObject.SetActive(false);
			imgBtnOk.gameObject.SetActive(false);
		}
		SetLeftTime();
	}

	private void SetLeftTime()
	{
		int num = itemData.expiredTime;
		// The label is only re-formatted when the remaining time differs from the last value
		// shown.
		if (lastLeftTime != num)
		{
			lastLeftTime = num;
			int hourBySec = Util.getHourBySec(lastLeftTime);
			int minuteBySec = Util.getMinuteBySec(lastLeftTime);
			int secondBySec = Util.getSecondBySec(lastLeftTime);
			// Only the largest unit whose count is above zero is shown, falling back to seconds.
			if (hourBySec > 0)
			{
				lblLeftTime.text = $"{hourBySec}h";
			}
			else if (minuteBySec > 0)
			{
				lblLeftTime.text = $"{minuteBySec}m";
			}
			else
			{
				lblLeftTime.text = $"{secondBySec}s";
			}
		}
	}

	private void OnClickOk(GameObject go)
	{
		MailType type = (MailType)itemData.type;
		if ((type == MailType.HeartReceive) || ((type == MailType.ItemReceive) && itemData.reward.Contains("LIFE")))
		{
			// A heart value of -1 is treated like a full heart count and blocks the accept with a
			// notice popup.
			if ((PlayerInfo.instance.heart == -1) || (PlayerInfo.instance.heart >= PlayerInfo.instance.maxHeartCount))
			{
				PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(1050078), null);
				return;
			}
		}
		if (type == MailType.HeartRequest)
		{
			if (senderUser != null)
			{
				// The popup gets "userID|RequestHeartAccept" and calls AcceptMailNow with the
				// button the player chose.
				string userRelationString = senderUser.userID + "|" + SendMessageType.RequestHeartAccept;
				PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, userRelationString, new Action<string>(AcceptMailNow));
			}
		}
		else if (type == MailType.TicketRequest)
		{
			if (senderUser != null)
			{
				string str2 = senderUser.userID + "|" + SendMessageType.RequestTicketAccept;
				PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, str2, new Action<string>(AcceptMailNow));
			}
		}
		else
		{
			// Every other type is accepted at once without a popup.
			AcceptMailNow("yes");
		}
	}

	private void AcceptMailNow(string btnResult)
	{
		if (btnResult == "yes")
		{
			LormevexServer.instance.SendAcceptMail(mailCode, false);
			// The button is disabled right after the request is sent; a later ACCEPT_MAIL for this
			// code runs SetItemInfo, which enables it again if the amount is nonzero.
			btnOk.isEnabled = false;
			lblLeftTime.gameObject.SetActive(false);
			imgBtnOk.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
	}

	private void Start()
	{
		LanguageManager.instance.ChangeAtlasByLanuage(base.gameObject);
		// Subscribes so an accept of this row's mail refreshes it.
		Messenger.AddListener<string>("ACCEPT_MAIL", new Callback<string>(OnAcceptMail));
	}

	protected override void initAwake()
	{
		// Removing before adding keeps a repeated initAwake from attaching OnClickOk twice.
		UIEventListener.Get(btnOk.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickOk);
		UIEventListener.Get(btnOk.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickOk);
	}

	public override void setPhotoLoad()
	{
		// Downloads the same "/small" URL that SetItemInfo passed to photoFace.init.
		if ((senderUser != null) && !string.IsNullOrEmpty(senderUser.image_url))
		{
			photoFace.down(senderUser.image_url + "/small");
		}
	}
}
